/*
 * Writes a schedule's three times and its ScheduleDateBase as XML child elements, and reads them
 * back in the same order. Each time is converted to UTC and stored as the Int64 string from
 * DateTime.ToBinary. Reading parses that string with FromBinary and converts the result to local
 * time.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace PrivaLio.Controls.Scheduler
{
    public class ScheduleInfoSerializable : IXmlSerializable
    {
        private readonly string _startTime = "StartTime";
        private readonly string _startDate = "StartDate";
        private readonly string _lastRun = "LastRun";

        public ScheduleInfoSerializable()
        {
        }

        public DateTime StartTime { get; set; }
        public DateTime LastRun { get; set; }
        public DateTime StartDate { get; set; }
        public ScheduleDateBase ScheduleDateInfo { get; set; }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Elements must arrive as StartTime, StartDate, the schedule element, then LastRun, which
        /// is the order WriteXml writes. A wrong element name or a non-numeric value throws. An
        /// empty wrapper element is skipped and leaves the defaults. ReadEndElement consumes the
        /// wrapper's closing tag.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ScheduleDateBase));
            #region Read Fields
            bool isEmpty = reader.IsEmptyElement;
            reader.Read();
            if (isEmpty)
                return;
            //Время запуска задачи
            this.StartTime = DateTime.FromBinary(Int64.Parse(reader.ReadElementString(_startTime))).ToLocalTime();
            //Дата запуска задачи
            this.StartDate = DateTime.FromBinary(Int64.Parse(reader.ReadElementString(_startDate))).ToLocalTime();
            //date settings
            this.ScheduleDateInfo = (ScheduleDateBase)serializer.Deserialize(reader);
            //Последнее время запуска задачи
            this.LastRun = DateTime.FromBinary(Int64.Parse(reader.ReadElementString(_lastRun))).ToLocalTime();

            reader.ReadEndElement();
            #endregion
        }

        public void WriteXml(XmlWriter writer)
        {
            // Serializing as the base type lets the derived types listed by XmlInclude on
            // ScheduleDateBase be written and read back.
            XmlSerializer serializer = new XmlSerializer(typeof(ScheduleDateBase));
            writer.WriteElementString(_startTime, StartTime.ToUniversalTime().ToBinary().ToString());
            writer.WriteElementString(_startDate, StartDate.ToUniversalTime().ToBinary().ToString());
            serializer.Serialize(writer, ScheduleDateInfo);
            writer.WriteElementString(_lastRun, LastRun.ToUniversalTime().ToBinary().ToString());
        }

        #endregion



    }
}
