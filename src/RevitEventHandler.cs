/*
 * Runs queued panel requests inside Revit's external event. Enqueue stores each request with its
 * reply callback. Every Execute first hooks selection changes once, then drains the queue,
 * dispatching each request through Actions.Run and passing the reply to its callback.
 */
using System;
using System.Collections.Concurrent;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

namespace Obrorel.Revit
{
    // Revit API'ye yalnız Revit'in kendi iş parçacığından erişilir: panelden gelen istekler
    // kuyruğa alınır, dış olay tetiklenince burada sırayla çalıştırılıp yanıtlanır.
    public class RevitEventHandler : IExternalEventHandler
    {
        private readonly ConcurrentQueue<(string Json, Action<string> Reply)> queue =
            new ConcurrentQueue<(string, Action<string>)>();
        private bool selectionHooked;

        public void Enqueue(string json, Action<string> reply)
        {
            queue.Enqueue((json, reply));
        }

        public void Execute(UIApplication app)
        {
            HookSelection(app);

            // Drains everything queued so far in arrival order, so one raise can answer several
            // requests.
            while (queue.TryDequeue(out var item))
            {
                var reply = Bridge.Dispatch(item.Json, (action, payload) => Actions.Run(app, action, payload));
                item.Reply(reply);
            }
        }

        public string GetName() => "Obrorel";

        private void HookSelection(UIApplication app)
        {
            // Execute runs on every raise, so without this flag each run would add another
            // SelectionChanged handler.
            if (selectionHooked) return;
            selectionHooked = true;
            app.SelectionChanged += delegate
            {
                try { App.View?.Deliver(Bridge.Event("selection", Actions.SelectionSummary(app))); }
                catch (Exception ex) { Config.Log("selection: " + ex.Message); }
            };
        }
    }
}
