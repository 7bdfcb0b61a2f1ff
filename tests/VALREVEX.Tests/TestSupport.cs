using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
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
    /// Keeps the management client's settings (HKCU\Software\GE) and puts them back when disposed,
    /// removing whatever the test added.
    /// </summary>
    sealed class SavedSettings : IDisposable
    {
        private const string Path = @"Software\GE";
        private readonly List<string> m_keys = new List<string>();
        private readonly List<Tuple<string, string, object, RegistryValueKind>> m_values = new List<Tuple<string, string, object, RegistryValueKind>>();
        private readonly bool m_hadSoftware;

        public SavedSettings()
        {
            using (var software = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software"))
                m_hadSoftware = software != null;
            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Path))
                if (key != null)
                    Save(key, Path);
        }

        private void Save(RegistryKey key, string path)
        {
            m_keys.Add(path);
            foreach (var name in key.GetValueNames())
                m_values.Add(Tuple.Create(path, name, key.GetValue(name), key.GetValueKind(name)));
            foreach (var sub in key.GetSubKeyNames())
                using (var child = key.OpenSubKey(sub))
                    Save(child, path + @"\" + sub);
        }

        public void Dispose()
        {
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(m_hadSoftware ? Path : "Software", false);
            foreach (var path in m_keys)
                Microsoft.Win32.Registry.CurrentUser.CreateSubKey(path).Close();
            foreach (var value in m_values)
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(value.Item1))
                    key.SetValue(value.Item2, value.Item3, value.Item4);
        }
    }

    /// <summary>
    /// Keeps a file the code writes under the user's folders and puts it back when disposed,
    /// removing the file and any folder the test made.
    /// </summary>
    sealed class SavedFile : IDisposable
    {
        private readonly string m_path;
        private readonly byte[] m_old;
        private readonly string m_missing;

        public SavedFile(string path)
        {
            m_path = path;
            if (File.Exists(path))
                m_old = File.ReadAllBytes(path);
            for (var dir = System.IO.Path.GetDirectoryName(path); !Directory.Exists(dir); dir = System.IO.Path.GetDirectoryName(dir))
                m_missing = dir;
        }

        public void Dispose()
        {
            if (m_old != null)
                File.WriteAllBytes(m_path, m_old);
            else if (m_missing != null)
            {
                if (Directory.Exists(m_missing))
                    Directory.Delete(m_missing, true);
            }
            else
                File.Delete(m_path);
        }
    }
}
