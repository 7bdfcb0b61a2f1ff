/*
 * Parses the embedded GUI XML resource once into a process-wide singleton that holds the
 * per-language string tables and looks up UNIT elements by unit number and option, caching the
 * matches it finds. Group wraps one group element of a unit. It reads that element's attributes on
 * demand and builds its datapoint list and name-to-index map the first time either is needed.
 * String lookups follow the current thread's culture and fall back to "en".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace VALREVEX.Service.Extensions.XmlData
{
    #region NETWORK XML
    internal class GuiXML
    {
        /// <summary>
        /// Parsed when the instance is constructed; this object is also the lock that guards
        /// m_GuiUnitCache.
        /// </summary>
        private XDocument m_GuiXML = XDocument.Parse(Resources.GUI);

        /// <summary>
        /// Keyed by the LANG element's name attribute. Item1 holds the default strings and Item2
        /// the sdh strings; either is null when that section is absent.
        /// </summary>
        private Dictionary<string, Tuple<Dictionary<string, string>, Dictionary<string, string>>> m_GuiStrings = new Dictionary<string, Tuple<Dictionary<string, string>, Dictionary<string, string>>>();
        private Dictionary<Tuple<int, int>, XElement> m_GuiUnitCache = new Dictionary<Tuple<int, int>, XElement>();

        /// <summary>
        /// Returns null for a missing section. A repeated name makes Add throw, and a data element
        /// lacking a name or value attribute throws NullReferenceException.
        /// </summary>
        private static Dictionary<string, string> ConvertStrings(XElement lang)
        {
            if (lang == null) return null;
            Dictionary<string, string> ret = new Dictionary<string, string>();
            foreach (XElement data in lang.Descendants("data"))
            {
                ret.Add(data.Attribute("name").Value, data.Attribute("value").Value);
            }
            return ret;
        }

        private GuiXML()
        {
            var translations = m_GuiXML.Descendants("Translations").FirstOrDefault();
            if (translations == null) throw new Exception("XML is missing Translations node");
            foreach (var lang in translations.Descendants("LANG"))
            {
                var default_strings = lang.Descendants("default").FirstOrDefault();
                var sdh_strings = lang.Descendants("sdh").FirstOrDefault();
                // A later LANG with the same name replaces an earlier one.
                m_GuiStrings[lang.Attribute("name").Value] = Tuple.Create(ConvertStrings(default_strings), ConvertStrings(sdh_strings));
            }
        }

        /// <summary>
        /// With sdh true, an sdh string wins over the default one. An unknown id yields "". If
        /// neither the culture's language nor "en" was loaded, the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public string GetLangString(string id, bool sdh)
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            string lang = culture.TwoLetterISOLanguageName;
            if (!m_GuiStrings.ContainsKey(lang))
                lang = "en";
            var strings = m_GuiStrings[lang];
            if (sdh && strings.Item2 != null && strings.Item2.ContainsKey(id))
                return strings.Item2[id];
            if (strings.Item1 != null && strings.Item1.ContainsKey(id))
                return strings.Item1[id];
            return "";
        }

        /// <summary>
        /// Only hits are cached, so an unmatched pair rescans the XML on every call. The scan
        /// itself runs outside the lock.
        /// </summary>
        public XElement GetUnit(int number, int option)
        {
            var key = Tuple.Create(number, option);
            lock (m_GuiXML)
            {
                XElement cached_unit;
                if (m_GuiUnitCache.TryGetValue(key, out cached_unit))
                    return cached_unit;
            }
            var units = m_GuiXML.Descendants("Units").FirstOrDefault();
            if (units == null) throw new Exception("Units element not found");

            // A unit matches its option range, or an SDH range of the same width starting at
            // sdhoption. For example, minoption 1, maxoption 4 and sdhoption 17 accept options 1–4
            // and 17–20. The first match in document order is returned.
            var matches = from p in units.Descendants("UNIT")
                          where (number == int.Parse(p.Attribute("number").Value))
                            && ((option >= int.Parse(p.Attribute("minoption").Value) && option <= int.Parse(p.Attribute("maxoption").Value))
                            || (p.Attribute("sdhoption") != null && option >= int.Parse(p.Attribute("sdhoption").Value) && option <= (int.Parse(p.Attribute("sdhoption").Value) + int.Parse(p.Attribute("maxoption").Value) - int.Parse(p.Attribute("minoption").Value))))
                          select p;
            var match = matches.FirstOrDefault();
            if (match != null)
            {
                lock (m_GuiXML)
                {
                    m_GuiUnitCache[key] = match;
                }
            }
            return match;
        }

        /// <summary>
        /// Built by a static initializer, so a failure in the constructor surfaces as
        /// TypeInitializationException on first use.
        /// </summary>
        private static GuiXML m_instance = new GuiXML();
        public static GuiXML GetInstance()
        {
            return m_instance;
        }
    }
    #endregion

    #region GROUP XML
    internal class Group : VALREVEX.Service.Data.IGroup
    {
        public Group(VALREVEX.Service.Data.IUnit unit, XElement data, int index)
        {
            if (unit == null) throw new ArgumentNullException("unit");
            if (data == null) throw new ArgumentNullException("data");
            m_unit = unit;
            m_data = data;
            m_index = index;
        }

        public string Name
        {
            get
            {
                return m_data.Attribute("name").Value;
            }
        }

        public short DependsOnPath
        {
            get
            {
                // The value is parsed as a short; an absent attribute gives -1.
                var attr = m_data.Attribute("for");
                if (attr != null)
                    return short.Parse(attr.Value);
                return -1;
            }
        }

        public bool UsedForTraffic
        {
            get
            {
                // An absent TM attribute means false.
                var attr = m_data.Attribute("TM");
                return (attr != null && bool.Parse(attr.Value));
            }
        }

        public bool NMS
        {
            get
            {
                var attr = m_data.Attribute("NMS");
                // An absent NMS attribute means true.
                return (attr == null || bool.Parse(attr.Value));
            }
        }

        private void CreateDatapoints()
        {
            lock (m_data)
            {
                if (m_datapoints == null)
                {
                    // Each Datapoint receives the unit, this group's index and its own position
                    // among the group's DATAPOINT elements.
                    var datapoints = m_data.Descendants("DATAPOINT").Select((dp, i) => (VALREVEX.Service.Data.IDatapoint)new Datapoint(this.m_unit, dp, m_index, i)).ToList();
                    // Duplicate datapoint names make ToDictionary throw. The list is kept only once
                    // the index is built, so every later call throws the same way.
                    m_name_index = datapoints.Select((dp, i) => new { Name = dp.Name, i = i }).ToDictionary(item => item.Name, item => item.i);
                    m_datapoints = datapoints;
                }
            }
        }

        public IList<VALREVEX.Service.Data.IDatapoint> Datapoints
        {
            get
            {
                CreateDatapoints();
                return m_datapoints;
            }
        }

        public int DatapointIndexByName(string name)
        {
            if (name == null) throw new ArgumentNullException("name");
            CreateDatapoints();
            int retval;
            // The index was built by CreateDatapoints, so lookups are exact and case-sensitive.
            if (m_name_index.TryGetValue(name, out retval))
                return retval;
            return -1;
        }

        public string[][] DatapointsValues()
        {
            // Row data comes from the unit, selected by this group's index.
            return m_unit.GetGroupData(m_index);
        }

        private VALREVEX.Service.Data.IUnit m_unit = null;
        private XElement m_data = null;
        private IList<VALREVEX.Service.Data.IDatapoint> m_datapoints = null;
        /// <summary>
        /// The group's position within its unit, as given to the constructor.
        /// </summary>
        private int m_index = 0;

        private IDictionary<string, int> m_name_index = null;
    }
    #endregion
}
