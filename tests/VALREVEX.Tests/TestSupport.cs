using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Settings, message boxes and the debug window are process-wide, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VALREVEX.Tests
{
    /// <summary>
    /// Runs a call that may show message boxes under Xvfb; a WinForms timer answers each box with OK
    /// and records its caption and text.
    /// </summary>
    static class Boxes
    {
        public static List<string> Shown(Action action)
        {
            var shown = new List<string>();
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (var form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // Mono's message box draws its text, so it is read from the form's field.
                        var text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        shown.Add(form.Text + ": " + (text == null ? "" : text.GetValue(form)));
                        form.DialogResult = DialogResult.OK;
                    }
                };
                timer.Start();
                action();
            }
            return shown;
        }
    }

    /// <summary>
    /// Keeps one value under the management client's settings key and restores it when disposed,
    /// removing any key the test made.
    /// </summary>
    sealed class SavedSetting : IDisposable
    {
        private readonly string m_path;
        private readonly string m_name;
        private readonly object m_old;
        private readonly string m_missing;

        public SavedSetting(string name, string key = null)
        {
            m_path = @"Software\GE\H7Engine" + (string.IsNullOrEmpty(key) ? "" : @"\" + key);
            m_name = name;
            var parts = m_path.Split('\\');
            for (int i = 1; i <= parts.Length && m_missing == null; i++)
            {
                var path = string.Join(@"\", parts.Take(i));
                using (var k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path))
                {
                    if (k == null)
                        m_missing = path;
                    else if (i == parts.Length)
                        m_old = k.GetValue(name);
                }
            }
        }

        public void Dispose()
        {
            if (m_missing != null)
            {
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(m_missing, false);
                return;
            }
            using (var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(m_path))
            {
                if (m_old == null)
                    k.DeleteValue(m_name, false);
                else
                    k.SetValue(m_name, m_old);
            }
        }
    }
}
