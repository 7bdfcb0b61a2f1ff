/*
 * Provides shared helpers: tab and newline encoding of string vectors and tables, SNMP
 * object-identifier prefix tests, XML signature checks, registry reads and writes that ignore
 * failures, and a certificate expiry check that throttles its warnings through a stored
 * last-warning time. In the ServiceCheck part, ServiceRegInfo asks WMI how the service is
 * installed. SCRun.Run uses that result to launch an elevated registration helper when the service
 * is missing, or is registered with another path or start mode. CheckProgress carries the text and
 * result of a failed query.
 */
using Lextm.SharpSnmpLib;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Windows.Forms;
using System.Xml;

namespace VALREVEX.Extensions {
  public static class Extensions {
    /// <summary>
    /// Returns the zero-based position of the first element that satisfies pred, or -1 when none
    /// does or source is empty. Enumeration stops at the first match, so a lazy sequence is read
    /// only that far.
    /// </summary>
    public static int FindIndex<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> pred) {
      int i = 0;
      foreach (TSource element in source) {
        if (pred(element))
          return i;
        ++i;
      }
      return -1;
    }

    /// <summary>
    /// Records are separated by newline and fields within a record by tab. The split and join
    /// helpers below share these, so JoinVector2 output splits back with SplitVector2 as long as no
    /// value itself holds a tab or newline.
    /// </summary>
    private static char[] m_RecordSeperator = new char[] { '\n' };
    private static string m_RecordSeperatorString = "\n";
    private static char[] m_FieldSeperator = new char[] { '\t' };
    private static string m_FieldSeperatorString = "\t";

    /// <summary>
    /// null maps to null, and an empty string maps to an empty array rather than the one-element
    /// array Split would give. A trailing newline still yields a final empty element: "a\nb\n"
    /// gives a, b and an empty string.
    /// </summary>
    public static string[] SplitVector(this string s) {
      if (s == null)
        return null;
      if (s == "")
        return new string[] { };
      return s.Split(m_RecordSeperator);
    }
    /// <summary>
    /// Splits into records, then each record into fields: "a\tb\nc" gives [a, b] and [c]. Null and
    /// empty input are handled as in SplitVector.
    /// </summary>
    public static IEnumerable<string[]> SplitVector2(this string s) {
      if (s == null)
        return null;
      if (s == "")
        return new string[][] { };
      return from t in s.Split(m_RecordSeperator) select t.Split(m_FieldSeperator).ToArray();
    }

    public static string JoinVector1<TResult>(this IEnumerable<TResult> values) {
      return string.Join<TResult>(m_RecordSeperatorString, values);
    }

    /// <summary>
    /// Inverse of SplitVector2: [[a, b], [c]] becomes "a\tb\nc". JoinVector builds the same string
    /// with method syntax.
    /// </summary>
    public static string JoinVector2<TResult>(this IEnumerable<IEnumerable<TResult>> values) {
      return string.Join(m_RecordSeperatorString, from s in values select string.Join<TResult>(m_FieldSeperatorString, s));
    }

    public static string JoinVector<TResult>(this IEnumerable<IEnumerable<TResult>> values) {
      return string.Join(m_RecordSeperatorString, values.Select(s => string.Join<TResult>(m_FieldSeperatorString, s)));
    }
    /// <summary>
    /// Only the exception message is written as an error entry; the stack trace and inner
    /// exceptions are dropped.
    /// </summary>
    public static void LogError(this ILogProvider log, Exception e) {
      log.WriteEntry(e.Message, EventLogEntryType.Error);
    }

    /// <summary>
    /// A null argument throws ArgumentException carrying the parameter name. The document must hold
    /// exactly one element named Signature, and none or several throw CryptographicException. A
    /// signature that loads but does not match the key returns false.
    /// </summary>
    public static bool VerifySignature(this XmlDocument Doc, RSA Key) {
      if (Doc == null) {
        throw new ArgumentException("Doc");
      }
      if (Key == null) {
        throw new ArgumentException("Key");
      }

      SignedXml signedXml = new SignedXml(Doc);

      XmlNodeList nodeList = Doc.GetElementsByTagName("Signature");

      if (nodeList.Count <= 0) {
        throw new CryptographicException("Verification failed: No Signature was found in the document.");
      }

      if (nodeList.Count >= 2) {
        throw new CryptographicException("Verification failed: More that one signature was found for the document.");
      }

      signedXml.LoadXml((XmlElement)nodeList[0]);

      return signedXml.CheckSignature(Key);
    }

    /// <summary>
    /// Succeeds when rhs is a prefix of lhs, arc by arc, and returns the remaining arcs as
    /// instance. Example: lhs 1.3.6.1.2.1.1.3.0 and rhs 1.3.6.1.2.1.1.3 give true with instance
    /// [0]. Equal identifiers give true with an empty instance. A shorter lhs or any differing arc
    /// gives false and a null instance.
    /// </summary>
    public static bool Match(this ObjectIdentifier lhs, ObjectIdentifier rhs, out uint[] instance) {
      if (lhs == null)
        throw new ArgumentNullException("lhs");
      if (rhs == null)
        throw new ArgumentNullException("rhs");
      uint[] l = lhs.ToNumerical();
      uint[] r = rhs.ToNumerical();
      if (l.Length < r.Length) {
        instance = null;
        return false;
      }
      for (int i = 0; i < r.Length; ++i) {
        if (l[i] < r[i]) {
          instance = null;
          return false;
        }
        else if (l[i] > r[i]) {
          instance = null;
          return false;
        }
      }
      instance = l.Skip(r.Length).ToArray();
      return true;
    }

    /// <summary>
    /// Same prefix test as Match, without producing the instance: 1.3.6.1.4 starts with 1.3.6, but
    /// not with 1.3.7 or with 1.3.6.1.4.1.
    /// </summary>
    public static bool StartsWith(this ObjectIdentifier id, ObjectIdentifier start)
    {
      if (id == null)
        throw new ArgumentNullException("id");
      if (start == null)
        throw new ArgumentNullException("start");
      uint[] l = start.ToNumerical();
      uint[] r = id.ToNumerical();
      if (l.Length > r.Length) {
        return false;
      }
      for (int i = 0; i < l.Length; ++i) {
        if (l[i] != r[i]) {
          return false;
        }
      }
      return true;
    }

    public static ObjectIdentifier AppendInstance(this ObjectIdentifier id, uint instance) {
      if (id == null)
        throw new ArgumentNullException("id");
      uint[] l = id.ToNumerical();
      return new ObjectIdentifier(l.Concat(new uint[] { instance }).ToArray());
    }

    public static bool Match(this ObjectIdentifier lhs, ObjectIdentifier rhs) {
      uint[] defaultinstance;
      return lhs.Match(rhs, out defaultinstance);
    }
    
    #region registry_stuff
    //Number of failed login for login dialog will be stored at this location
    private const String FailedCountRegKey = @"HKEY_CURRENT_USER\Software\GE\VistaNET\CountDlg";
        
    /// <summary>
    /// Write failures are ignored, so a missing permission leaves the stored count unchanged
    /// without notice. Registry.SetValue creates the key if it does not exist.
    /// </summary>
    public static void SaveFailLoginCount(int count)
    {
      try {
            Microsoft.Win32.Registry.SetValue(FailedCountRegKey, "Count", count);
        }
        catch (System.Exception) {
        }
    }

    /// <summary>
    /// Yields 0 in three cases: the key is missing (GetValue returns null, which Convert.ToInt32
    /// maps to 0), the value is missing (default 0), or the stored value cannot be converted.
    /// </summary>
    public static int ReadFailLoginCount()
    {
        int returnValue = 0;
        try {
            returnValue = Convert.ToInt32(Microsoft.Win32.Registry.GetValue(FailedCountRegKey, "Count", 0));
        }
        catch {
        }
        return returnValue;
    }

    public static void SaveToRegistry(string keyName, string valueName, object value) {
      try {
        Microsoft.Win32.Registry.SetValue(keyName, valueName, value);
      } catch {
      }
    }

    /// <summary>
    /// Returns defaultValue when the key exists but the value does not. Returns null when the key
    /// itself is missing or when reading throws.
    /// </summary>
    public static object ReadFromRegistry(string keyName, string valueName, object defaultValue) {
      object returnValue = null;
      try {
        returnValue = Microsoft.Win32.Registry.GetValue(keyName,valueName,defaultValue);
      } catch {
      }
      return returnValue;
    }

#endregion

    /// <summary>
    /// Reads the given certificate from the VistaNET Service's certificates location
    /// </summary>
    /// <param name="certificateName">Name of the certificate</param>
    /// <returns>Putative "NotAfter" date of the certificate</returns>
    public static DateTime CertificateExpiryDate(string certificateName)
    {
      // Certificates are looked up in the SSL\Certs folder beside the executing assembly. A
      // missing or unreadable file throws from the X509Certificate2 constructor.
      var assemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
      var certificatePath = assemblyPath + @"\SSL\Certs\" + certificateName;
      var cert = new System.Security.Cryptography.X509Certificates.X509Certificate2(certificatePath);
      return cert.NotAfter;
    }
    
    /// <summary>
    /// Checks the ca.pem and server.pem certificates in the VistaNET Service's Certs folder
    /// Informs the user about their expiration dates, if needed, and
    /// Requests the user to change the certificates if they are about to expire
    /// </summary>
    public static void ShowCertificateWarning()
    {
      try
      {
        var errText = "";
        // Warnings are throttled by the hours since the last one shown. Within 14 days of expiry
        // they appear at most every 6 hours, within 60 days at most every 24 hours, and for an
        // expired certificate on every call.
        var lastWarning = Registry.Root.LastCertificateWarning;
        var hoursSinceLastWarning = (long)(DateTime.Now - lastWarning).TotalHours;
        
        // Check CA certificate
        var caExpiry = CertificateExpiryDate("ca.pem");
        // The cast truncates toward zero, so a certificate half a day past expiry gives 0 rather
        // than -1 and is reported as expiring in 0 days. It is reported as expired only once a
        // full day has passed.
        var caDaysToExpiry = (long)(caExpiry - DateTime.Now).TotalDays;
        if (caDaysToExpiry < 0)
        {
          errText = "The ca.pem certificate file has expired. A new certificate is required to synchronize between multiple VistaNET instances. To obtain a new corporate-specific certificate, contact your VistaNET administrator. A new generic ca.pem can be obtained from Northwind Telecom (tech.support@northwind.example).";
        }
        else if (caDaysToExpiry < 14 && hoursSinceLastWarning >=6)
        {
          errText = "The ca.pem certificate file will expire in " + caDaysToExpiry + " days. If a new certificate is not uploaded and activated by then, the local VistaNET service will not be able to synchronize with remote VistaNET services. To obtain a new corporate-specific certificate, contactyour VistaNET administrator. A new generic ca.pem certificate can be obtained from Northwind Telecom (tech.support@northwind.example).";
        }
        else if (caDaysToExpiry <= 60 && hoursSinceLastWarning >= 24)
        {
          errText = "The ca.pem certificate file will expire on " + caExpiry.ToShortDateString() +". If a new certificate is not uploaded and activated by then, the local VistaNET service will not be able to synchronize with remote VistaNET services. To obtain a new corporate-specific certificate, contactyour VistaNET administrator. A new generic ca.pem certificate can be obtained from Northwind Telecom (tech.support@northwind.example).";
        }
        // The blank-line separator is added only after a CA message, so a warning about the server
        // certificate alone starts without leading blank lines.
        if (errText.Length > 0)
          errText += "\r\n\r\n";
        
        // Check Server certificate
        var serverExpiry = CertificateExpiryDate("server.pem");
        // The CA day-count variable is reused here for the server certificate, with the same
        // truncation and thresholds.
        caDaysToExpiry = (long)(serverExpiry - DateTime.Now).TotalDays;
        if (caDaysToExpiry < 0)
        {
          errText += "The server.pem certificate file has expired. A new certificate is required to communicate with CSSUs in Secure mode and synchronize with remote VistaNET services. To obtain a new corporate-specific certificate, contact your VistaNET administrator. A new generic server.pem can be obtained from Northwind Telecom (tech.support@northwind.example).";
        }
        else if (caDaysToExpiry < 14 && hoursSinceLastWarning >= 6)
        {
          errText += "The server.pem certificate file will expire in " + caDaysToExpiry + " days. If a new certificate is not uploaded and activated by then, the local VistaNET service will be able neither to communicate with CSSUs in Secure mode nor to synchronize with remote VistaNET services. To obtain a new corporate-specific certificate, contact your VistaNET administrator. A new generic server.pem can be obtained from Northwind Telecom (tech.support@northwind.example).";
        }
        else if (caDaysToExpiry <= 60 && hoursSinceLastWarning >= 24)
        {
          errText += "The server.pem certificate file will expire on " + serverExpiry.ToShortDateString() + ". If a new certificate is not uploaded and activated by then, the local VistaNET service will be able neither to communicate with CSSUs in Secure mode nor to synchronize with remote VistaNET services. To obtain a new corporate-specific certificate, contact your VistaNET administrator. A new generic server.pem can be obtained from Northwind Telecom (tech.support@northwind.example).";
        }

        // The last-warning time is stored before the box is shown and is shared by both
        // certificates, so one message resets the throttle for both.
        if (errText != "")
        {
          VALREVEX.Registry.Root.LastCertificateWarning = DateTime.Now;
          MessageBox.Show(errText, "VistaNET Certificate Expiry Warning", MessageBoxButtons.OK);
        }
      }
      catch(Exception ex)
      {
        // Any failure here, including a missing certificate file, is shown to the user instead of
        // being thrown.
        MessageBox.Show(ex.Message, "Error when reading certificates", MessageBoxButtons.OK);
      }
    }
  }

  namespace ServiceCheck {

    public static class SCRun {

    public const string  ServiceName    = "VistaNetService";
    public const string  ServiceExeName = "VistaNetService.exe";

    /// <summary>
    /// Builds the service and helper executable paths from dir and asks WMI how the service is
    /// registered. When the query worked but the registration is missing or differs in path or
    /// start mode, it runs the helper with argument reg and waits for it to finish. All exceptions,
    /// including a declined elevation prompt, are swallowed.
    /// </summary>
    public static void Run(string dir)
    {
        try
        {
            var vnsPath = System.IO.Path.GetFullPath(dir + "\\" + ServiceExeName);
            var schPath = System.IO.Path.GetFullPath(dir + @"\vnsch.exe");
            var reggedInfo = new ServiceRegInfo(vnsPath);
            if (reggedInfo != null && reggedInfo.ErrorMessage == null && !reggedInfo.IsReggedProperly)
            {
                // Registration requires Admin privileges - UAC: Create a new process that requires admin privileges
                var info = new ProcessStartInfo();
                info.UseShellExecute = true;
                info.WorkingDirectory = Environment.CurrentDirectory;
                info.FileName = schPath;
                // The runas verb asks for elevation and works only with UseShellExecute set to
                // true, as set above.
                info.Verb = "runas";
                info.Arguments = "reg";
                var proc = Process.Start(info);
                proc.WaitForExit();
            }
        }
        catch
        {
        }
    }
}

    /// <summary>
    /// Pairs a message with a result. A null text becomes an empty string, so readers need not
    /// check for null.
    /// </summary>
    public class CheckProgress {
      public string      Text;
      public CheckResult Res;
      public CheckProgress(string _text, CheckResult _res) {
        Text = _text ?? "";
        Res  = _res;
      }
    }

    /// <summary>
    /// Fills its flags once, in the constructor. When the WMI query throws, ErrorMessage is set and
    /// every flag stays false. Otherwise ErrorMessage stays null and the flags describe the first
    /// service found with the configured name.
    /// </summary>
    public class ServiceRegInfo {
      
      public System.Management.ManagementBaseObject VnsObject;
      public bool IsRegged;
      public bool IsThisPathRegged;
      public bool IsStartupModeCorrect;
      public bool IsReggedProperly;
      public CheckProgress ErrorMessage;

      public ServiceRegInfo(string   exePath) { 
        VnsObject = null;
        IsRegged = IsThisPathRegged = IsStartupModeCorrect = IsReggedProperly = false;
        ErrorMessage = null; // OK
        
        System.Management.ManagementObjectCollection.ManagementObjectEnumerator enumerator;
        try {
          var wmiQuerry = "SELECT * FROM Win32_Service WHERE Name = '" + SCRun.ServiceName + "'";
          enumerator = new System.Management.ManagementObjectSearcher(wmiQuerry).Get().GetEnumerator();
          // Only the first match is used; no match leaves VnsObject null and all flags false.
          VnsObject = enumerator.MoveNext() ? enumerator.Current : null;
        } catch (System.Exception e) {
          ErrorMessage = new CheckProgress("Could not access Windows Services: " + e.Message, CheckResult.Fail);
          return; // ERROR
        }
        
        
        string vnsPath = null;
        string vnsStartMode = null;

        if (VnsObject != null) {
          foreach (var property in VnsObject.Properties) {
            var name  = property.Name  != null ? property.Name .ToString() : null;
            var value = property.Value != null ? property.Value.ToString() : null;
          
            if (name == "PathName" && value != null) {
              // Quotes are removed so that a quoted path such as "C:\Svc\App.exe" compares equal
              // to the same path without quotes.
              vnsPath = value.Replace("\"", "");
            }
            else if (name == "StartMode" && value != null) {
              vnsStartMode = value;
            }

          }

        }
        
        IsRegged             = VnsObject != null;
        // The registered path is normalized with GetFullPath and compared, ignoring case, against
        // exePath, which Run passes already normalized. A registered path that carries arguments
        // does not compare equal.
        IsThisPathRegged     = IsRegged     && vnsPath      != null && string.Equals(System.IO.Path.GetFullPath(vnsPath), exePath, StringComparison.OrdinalIgnoreCase); 
        // Proper registration also requires the Manual start mode; Auto or Disabled makes
        // IsReggedProperly false.
        IsStartupModeCorrect = IsRegged     && vnsStartMode != null && string.Equals(vnsStartMode, "Manual", StringComparison.OrdinalIgnoreCase);
        IsReggedProperly     = IsRegged     && IsThisPathRegged     && IsStartupModeCorrect;
      }

    }
  }
}
