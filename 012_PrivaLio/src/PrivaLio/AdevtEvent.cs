/*
 * Builds one event as a single text record. A constructor stores the event type, ID, category and
 * up to three insertion strings (or an array of them), then doWork stamps the current UTC time and
 * the machine name. The caller sets RecordNumber, and may set the source and user fields, before
 * calling BuildAdevtRecord. BuildAdevtRecord joins name/value pairs through addField, which puts
 * DUMP_DELIM_FIELDNAME between a name and its value and ends each pair with DUMP_DELIM_FIELD.
 */
using System;
using System.Text;

namespace PrivaLio
{
    public class AdevtEvent
    {
        public string timeWritten = "0";           //Event Generation Time
        public string timeWrittenSeconds = "0";          //Event Generation Time in seconds since POSIX Epoch
        /// <summary>
        /// Changed only through the RecordNumber setter, so it stays the eight-digit hex form of
        /// rnn; if the setter is never called, the record is written with rn "0".
        /// </summary>
        private string rns = "0";          //Record Number string (hex)
        private int rnn = 0;          //Record Number

        public string comp = String.Empty;           //Computer Name
        public System.Diagnostics.EventLogEntryType eventType = System.Diagnostics.EventLogEntryType.Information;
        public int eventID = 0;             //Event ID
        public Int16 eventCategory = 0;        //Event Category
        /// <summary>
        /// Starts as an empty array so BuildAdevtRecord can loop over it without a null check when
        /// no insertion strings are given.
        /// </summary>
        public string[] insertingStrings = new string[] { };
        public string eventSource = String.Empty;           //Who
        public string sid = String.Empty;           //user Security identifier - Who
        public string user = String.Empty;          //user from sid - Who
        public string domain = String.Empty;        //domain from sid

        //Constructors
        public AdevtEvent() { }
        #region Specific constructors
        public AdevtEvent(string adevtRecord)
        {

        } //AdevtEvent

        public AdevtEvent(System.Diagnostics.EventLogEntryType eventType, int eventID, Int16 eventCategory,
                      string insertingString, string insertingString2, string insertingString3)
        {
            insertingStrings = new string[] { insertingString, insertingString2, insertingString3 };
            doWork(eventType, eventID, eventCategory);
        }

        public AdevtEvent(System.Diagnostics.EventLogEntryType eventType, int eventID, Int16 eventCategory,
                      string insertingString, string insertingString2)
        {
            insertingStrings = new string[] { insertingString, insertingString2 };
            doWork(eventType, eventID, eventCategory);
        }

        public AdevtEvent(System.Diagnostics.EventLogEntryType eventType, int eventID, Int16 eventCategory,
                      string insertingString )
        {
            insertingStrings = new string[] { insertingString };
            doWork(eventType, eventID, eventCategory);
        }

        /// <summary>
        /// Leaves insertingStrings at its empty default, so the record has no insN fields.
        /// </summary>
        public AdevtEvent(System.Diagnostics.EventLogEntryType eventType, int eventID, Int16 eventCategory)
        {
            doWork(eventType, eventID, eventCategory);
        }

        public AdevtEvent(System.Diagnostics.EventLogEntryType eventType, int eventID, Int16 eventCategory, string[] insertingStrings)
        {
            // Reassigns the parameter before storing it, so a null array becomes an empty one and
            // BuildAdevtRecord still works.
            if (insertingStrings == null)  insertingStrings = new string[] { };
            this.insertingStrings = insertingStrings;
            doWork(eventType, eventID, eventCategory);
        }
        #endregion

        //public properties
        public int RecordNumber
        {
            get
            {
                return rnn;
            }
            set
            {
                rnn = value;
                // Pads to eight uppercase hex digits. For example, 26 becomes "0000001A", so the
                // rn value always has the same width.
                rns = value.ToString("X8");
            }
        }

        #region private members
        private void doWork(System.Diagnostics.EventLogEntryType eventType, int eventID, Int16 eventCategory)
        {
            this.eventType = eventType;
            this.eventID = eventID;
            this.eventCategory = eventCategory;

            #region get time
            DateTime dtAllTimeUniversal = System.DateTime.Now.ToUniversalTime();

            // The epoch value has Unspecified kind, but DateTime subtraction ignores Kind and
            // compares ticks, so the difference is the UTC seconds since 1970.
            DateTime epochDateTime = new DateTime(1970, 1, 1, 0, 0, 0);
            TimeSpan calcTimeSpan = dtAllTimeUniversal - epochDateTime;

            // Gives fourteen digits from year to second, followed by the literal ".0Z".
            timeWritten = dtAllTimeUniversal.ToString("yyyyMMddHHmmss")+".0Z";
            // Convert.ToUInt32 rounds the fractional seconds to the nearest whole number before
            // hex formatting. For example, 90.4 seconds becomes 90, written as "0000005A".
            timeWrittenSeconds = Convert.ToUInt32(calcTimeSpan.TotalSeconds).ToString("X8");
            #endregion

            comp = Environment.MachineName;
            //RecordNumber is set later. See AdevtManager SaveEvent method.
        }

        //construct AdevtRecord
        public string BuildAdevtRecord()
        {
            StringBuilder sb = new StringBuilder();
            
            #region Build record

            #region admin event header
            addField(sb, "tw", timeWritten);
            addField(sb, "twn", timeWrittenSeconds);
            addField(sb, "rn", rns);

            addField(sb, "id", eventID.ToString());
            {
                // Writes the enum's numeric value, not its name.
                int t = (int)this.eventType;
                addField(sb, "tp", t.ToString());
            }
            addField(sb, "cat", eventCategory.ToString());
            addField(sb, "src", eventSource);
            addField(sb, "comp", comp);
            #endregion

            // The three user fields are written only when both sid and user are non-empty. domain
            // is then written even if it is empty, because only null values are skipped.
            if (sid.Length > 0 && user.Length > 0)
            {
                addField(sb, "sid", sid);
                addField(sb, "usr", user);
                addField(sb, "dom", domain);
            }

            //add all inserting strings
            for (int i = 0; i < insertingStrings.Length; i++)
                addField(sb, "ins" + (i + 1).ToString("D"), (insertingStrings[i]));

            #endregion

            return sb.ToString();
        }
        #endregion
        /// <summary>
        /// Helper method to add ur,value in DUMP_DELIM_FIELD
        /// </summary>
        /// <param name="sb">stringBuilder current instance.</param>
        private static void addField(StringBuilder sb, string fieldName, string value)
        {
            // A null value drops the whole field, name included. A null insertion string therefore
            // leaves a gap in the ins numbering, because the index still counts it.
            if (value == null)
                return;
            sb.Append(fieldName + DUMP_DELIM_FIELDNAME);
            sb.Append(AD_Utils.EscapeString(value, false));
            sb.Append(DUMP_DELIM_FIELD);
        }


        public static String DUMP_DELIM_FIELD = "\x1f";
        /// <summary>
        /// This delimiter is two characters long, so a reader that finds "rn" plus this delimiter
        /// skips four characters to reach the eight hex digits.
        /// </summary>
        public static String DUMP_DELIM_FIELDNAME = "\xfe\xe";


    } //class AdevtEvent
} //namespace PrivaLio
