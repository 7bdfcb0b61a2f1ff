/*
 * An error or warning raised during a capture, recording when it happened, the path it concerns
 * and its text. It is stored in XML through public fields. Each constructor copies the given path
 * and turns a null text into an empty string. Message and ToString build the display line from
 * these parts.
 */
using System;

namespace VALREVEX.UnitCapture
{
    [System.Xml.Serialization.XmlRoot("CaptureAlert")]
    public class ProcessAlert
    {
        public ProcessAlert()
        {
            ErrType = ErrorType.Warning;
            Time = DateTime.Now;
            Path = new NodePath("", 0, 0);
            Text = "";
        }

        /// <summary>
        /// The path is copied, so later changes to the caller's NodePath don't alter the alert. A
        /// null path throws inside the NodePath copy constructor.
        /// </summary>
        public ProcessAlert(NodePath _path, string _text, ErrorType _err_type = ErrorType.Warning)
        {
            ErrType = _err_type;
            Time = DateTime.Now;
            Path = new NodePath(_path);
            Text = _text ?? "";
        }

        public ProcessAlert(NodePath _path, string _text, DateTime _time, ErrorType _err_type = ErrorType.Warning)
        {
            ErrType = _err_type;
            Time = _time;
            Path = new NodePath(_path);
            Text = _text ?? "";
        }

        public ProcessAlert(ProcessAlert old_alert)
        {
            ErrType = old_alert.ErrType;
            Time = old_alert.Time;
            Path = new NodePath(old_alert.Path);
            Text = old_alert.Text ?? "";
        }

        public String Message
        {
            // The location part appears only when the path has a network. Example: a warning on
            // network "Net", ring 2, with text "timeout" gives "Warning at [Net/R2]: timeout".
            // "(no message)" shows only if Text is set to null after construction.
            get { return Enum.GetName(typeof(ErrorType), this.ErrType) + (!String.IsNullOrWhiteSpace(Path.Network) ? " at [" + Path.ToString() + "]" : "") + ": " + (Text ?? "(no message)"); }
        }

        public override string ToString()
        {
            // Prefixes the time of day in 24-hour form.
            return "[" + Time.ToString("HH:mm:ss") + "] " + Message;
        }

        public enum ErrorType
        {
            Error = 0,
            Warning = 1
        }

        [System.Xml.Serialization.XmlAttribute]
        public ErrorType ErrType;

        [System.Xml.Serialization.XmlAttribute]
        public DateTime Time;

        [System.Xml.Serialization.XmlElement]
        public NodePath Path;

        [System.Xml.Serialization.XmlAttribute]
        public String Text;

    }
}
