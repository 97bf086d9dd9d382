using System;
using Autodesk.Revit.UI;

namespace Obrorel.Revit
{
    // Revit'in açılışta yüklediği eklenti: dış olayı ve paneli kurar, paneli kaydeder.
    public class App : IExternalApplication
    {
        public static readonly DockablePaneId PaneId = new DockablePaneId(new Guid("a15b6fb5-5dba-475f-a875-4bfc49598534"));

        public static RevitEventHandler Handler;
        public static ExternalEvent Event;
        public static PanelView View;

        public Result OnStartup(UIControlledApplication application)
        {
            // Set before the view exists, so the panel's first message finds them.
            Handler = new RevitEventHandler();
            Event = ExternalEvent.Create(Handler);
            View = new PanelView();
            application.RegisterDockablePane(PaneId, "Obrorel", View);
            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            Event?.Dispose();
            return Result.Succeeded;
        }
    }
}
