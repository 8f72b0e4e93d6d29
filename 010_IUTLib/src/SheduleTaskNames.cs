/*
 * Supplies scheduled-task name parts and provider settings from localized message texts. The
 * provider style and provider enum are parsed from text as integers, so non-numeric text throws
 * FormatException.
 */
using sessioninterfaces;


namespace IUTLib
{
    public class SheduleTaskNames: IScheduleTasksNames
    {
        public string OldTaskName
        {
            get { return LocalizedMessages.GetMessageText03(); }
        }

        public string LongTaskNameSuffix
        {
            // With middle part M and tail T the suffix reads "_M_T".
            get { return "_" + LocalizedMessages.GetMessageText02() + "_" + LocalizedMessages.TailPartTaskName; }
        }

        public ProviderParameterStyle providerParameterStyle
        {
            get { return (ProviderParameterStyle)int.Parse(LocalizedMessages.GetMessageText05()); }
        }

        public eSessionProvider providerEnum
        {
            get { return (eSessionProvider)int.Parse(LocalizedMessages.GetMessageText04()); }
        }

        public string MiddlePart
        {
            get { return LocalizedMessages.GetMessageText02(); }        
        }
    }
}
