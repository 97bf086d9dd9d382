// Revit API'nin (RevitAPIUI) yerine geçen düzmece (stand-in), Revit'in kendisi değil.
using System;
using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    // Seçim olayı hiç tetiklenmez.
    public class UIApplication
    {
        public readonly UIDocument ActiveUIDocument;
        public UIApplication(UIDocument activeUIDocument) { ActiveUIDocument = activeUIDocument; }
        public event EventHandler<Events.SelectionChangedEventArgs> SelectionChanged;
    }

    public class UIDocument
    {
        public readonly Document Document;
        public readonly Selection.Selection Selection = new Selection.Selection();
        public UIDocument(Document document) { Document = document; }
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    // Execute'u Revit değil, çağıran çalıştırır.
    public class ExternalEvent : IDisposable
    {
        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent();
        /// <summary>
        /// Does nothing here; in Revit it asks Revit to call the handler's Execute later, when
        /// Revit is ready.
        /// </summary>
        public void Raise() { }
        public void Dispose() { }
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public class UIControlledApplication
    {
        /// <summary>
        /// Empty here, so SetupDockablePane is never called; Revit registers the pane and calls the
        /// provider to set it up.
        /// </summary>
        public void RegisterDockablePane(DockablePaneId id, string title, IDockablePaneProvider provider) { }
    }

    public enum Result { Succeeded }

    public enum DockPosition { Tabbed }

    public class DockablePaneId
    {
        public DockablePaneId(Guid guid) { }
    }

    public interface IDockablePaneProvider
    {
        void SetupDockablePane(DockablePaneProviderData data);
    }

    public class DockablePaneProviderData
    {
        public FrameworkElement FrameworkElement;
        public DockablePaneState InitialState;
    }

    public class DockablePaneState
    {
        public DockPosition DockPosition;
        public DockablePaneId TabBehind;
    }

    public static class DockablePanes
    {
        public static class BuiltInDockablePanes
        {
            public static readonly DockablePaneId ProjectBrowser = new DockablePaneId(Guid.Empty);
        }
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public class Selection
    {
        private ICollection<ElementId> ids = new ElementId[0];
        public ICollection<ElementId> GetElementIds() => ids;
        public void SetElementIds(ICollection<ElementId> elementIds) => ids = elementIds;
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class SelectionChangedEventArgs : EventArgs { }
}
