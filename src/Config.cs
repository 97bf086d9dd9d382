using System;
using System.IO;

namespace Obrorel.Revit
{
    // Eklentinin ayarları: veri klasörü, web panelinin adresi ve günlük dosyası.
    public static class Config
    {
        public static string DataDir()
        {
            var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Obrorel");
            Directory.CreateDirectory(dir);
            return dir;
        }

        // The web side is not in this repository.
        public static string PanelUrl(string host)
        {
            var url = Environment.GetEnvironmentVariable("OBROREL_PANEL_URL");
            if (string.IsNullOrEmpty(url)) url = "http://localhost:5173/";
            return url + (url.Contains("?") ? "&" : "?") + "host=" + Uri.EscapeDataString(host);
        }

        // Called from catch blocks and Revit's events, so a failure to log is swallowed.
        public static void Log(string message)
        {
            try
            {
                File.AppendAllText(Path.Combine(DataDir(), "Obrorel.log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
            }
            catch { }
        }
    }
}
