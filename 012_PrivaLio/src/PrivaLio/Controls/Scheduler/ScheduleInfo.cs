using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace PrivaLio.Controls.Scheduler
{
    /// <summary>
    /// Содержит данные, нужные для работы утилит: время, дату запуска и всякое-разное.
    /// </summary>
    public class ScheduleInfo : IXmlSerializable
    {
        #region Поля.

        /// <summary>
        /// Объект, содержащий информацию о расписании: внутренний период времени в течении суток, за который могут несоклько раз выполняться действия утилит; 
        /// </summary>
        private ScheduleDateBase _scheduleDateInfo;
        /// <summary>
        /// Идентификатор задачи, который отображается в планировщике
        /// </summary>
        private object _id;
        /// <summary>
        /// Время запуска задачи
        /// </summary>
        private DateTime _startTime = DateTime.Now;
        /// <summary>
        /// Дата запуска задачи
        /// </summary>
        private DateTime _startDate = DateTime.Now;
        /// <summary>
        /// Последнее время запуска задачи
        /// </summary>
        private DateTime _lastRun = DateTime.Now;
        /// <summary>
        /// Имя элемента внутри XML.
        /// </summary>
        private readonly string IdElementName = "Id";
        #endregion

        #region Конструкторы

        /// <summary>
        /// Инициализирует новый экземпляр класса ScheduleInfo.
        /// </summary>
        public ScheduleInfo()
        {

        }

        /// <summary>
        /// Sets only the last run. Start date and start time keep the moment this object was
        /// created.
        /// </summary>
        public ScheduleInfo(DateTime startTime)
        {
            this._lastRun = startTime;
        }
        #endregion

        #region Методы

        /// <summary>
        /// Определяет следующее время запуска задачи, основываясь на переданном времени.
        /// </summary>
        public DateTime NextRun()
        {
            return NextRun(DateTime.Now);
        }

        /// <summary>
        /// Определяет следующее время запуска задачи, основываясь на переданном времени.
        /// </summary>
        public DateTime NextRun(DateTime currentTime)
        {
            // Start date and start time are combined into one moment first. ScheduleDateInfo must
            // be set before this call.
            return _scheduleDateInfo.NextRun(LastRun, DateInfoConverter.UniteDateTime(StartDate, StartTime), currentTime);
        }

        /// <summary>
        /// Определяет, что запуск был пропущен по неизвестным причинам 
        /// </summary>
        public bool RunLosted()
        {
            return RunLosted(DateTime.Now);
        }

        /// <summary>
        /// Определяет, что запуск был пропущен по неизвестным причинам 
        /// </summary>
        public bool RunLosted(DateTime currentTime)
        {
            // ScheduleDateInfo must be set before this call.
            return _scheduleDateInfo.RunLosted(LastRun, DateInfoConverter.UniteDateTime(StartDate, StartTime), currentTime);
        }

        /// <summary>
        /// Возвращает строку, содержащую информацию о расписании
        /// </summary>
        public override string ToString()
        {
            // Throws if ScheduleDateInfo is null.
            return string.Format("Relative start time - {0}\r\n{1}", StartTime.ToShortTimeString(), ScheduleDateInfo.ToString());
        }

        #endregion

        #region XmlSerialization

        private ScheduleInfoSerializable serializableInstance()
        {
            // Id is not part of this instance; WriteXml writes it as a separate element after it.
            return new ScheduleInfoSerializable() { StartTime = StartTime, LastRun = LastRun, ScheduleDateInfo = ScheduleDateInfo, StartDate = StartDate };
        }

        private void getFromSerializableInstance(ScheduleInfoSerializable instance)
        {
            this.StartTime = instance.StartTime;
            this.LastRun = instance.LastRun;
            this.ScheduleDateInfo = instance.ScheduleDateInfo;
            this.StartDate = instance.StartDate;
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Время запуска задачи
        /// </summary>
        public DateTime StartTime
        {
            get 
            { 
                return _startTime; 
            }
            set 
            { 
                _startTime = value; 
            }
        }

        /// <summary>
        /// Дата запуска задачи 
        /// </summary>
        public DateTime StartDate
        {
            get 
            { 
                return _startDate; 
            }
            set 
            { 
                _startDate = value;
            }
        }

        /// <summary>
        /// Объект, содержащий информацию о расписании: внутренний период времени в течении суток, за который могут несоклько раз выполняться действия утилит 
        /// </summary>
        public ScheduleDateBase ScheduleDateInfo
        {
            get 
            { 
                return _scheduleDateInfo; 
            }
            set 
            { 
                _scheduleDateInfo = value; 
            }
        }

        /// <summary>
        /// Идентификатор задачи, который отображается в планировщике 
        /// </summary>
        public object Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Последнее время запуска задачи 
        /// </summary>
        public DateTime LastRun
        {
            get
            {
                return _lastRun;
            }
            set
            {
                _lastRun = value;
            }
        }
        #endregion

        #region IXmlSerializable Members
        /// <summary>
        /// Интерфейс IXmlSerializable.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Интерфейс IXmlSerializable.
        /// </summary>
        /// <param name="reader"></param>
        public void ReadXml(XmlReader reader)
        {
            // Reads in the order WriteXml writes: the nested schedule element, then Id, then the
            // closing tag. Changing the order on one side breaks the other.
            XmlSerializer serializer = new XmlSerializer(typeof(ScheduleInfoSerializable));
            #region Read Fields 
            bool isEmpty = reader.IsEmptyElement;
            reader.Read();
            // An empty element leaves all fields at their defaults, including start times of now.
            if (isEmpty)
                return;

            getFromSerializableInstance((ScheduleInfoSerializable)serializer.Deserialize(reader));

            //Id
            this.Id = reader.ReadElementString(IdElementName);
            reader.ReadEndElement();
            #endregion
        }

        /// <summary>
        /// Интерфейс IXmlSerializable.
        /// </summary>
        /// <param name="writer"></param>
        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ScheduleInfoSerializable));
            serializer.Serialize(writer, serializableInstance());
            // Throws if Id is null.
            writer.WriteElementString(IdElementName, Id.ToString());
        }
        #endregion
    }
}
