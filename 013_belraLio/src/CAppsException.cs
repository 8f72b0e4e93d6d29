/*
 * Copies the details of a failed Apps call into plain strings that callers read through
 * IAppsException. Each constructor fills a different subset. The AppsException one sets reason,
 * error code and a multi-line property dump. The GDataRequestException one has no error code and
 * joins the message with the inner message. The general one sets only the reason and the full
 * text. AsString returns the ToString of the exception passed in.
 */
using System;
using Google.GData.Apps;
using Google.GData.Client;

namespace belraLio
{
    public class CAppsException: IAppsException
    {
        string reason;
        public string Reason
        {
            get { return reason; }
        }

        string errorCode;
        public string ErrorCode
        {
            get { return errorCode; }
        }

        string allInfo;
        public string AllInfo
        {
            get { return allInfo; }
        }

        string str;

        public CAppsException(AppsException ini)
        {
            reason = ini.Reason;
            errorCode = ini.ErrorCode;
            str = ini.ToString();
            // Argument 0 is the newline that ends each line, so the fields start at index 1. A
            // null value prints as nothing after its label.
            this.allInfo = String.Format(  "ErrorCode: {1}{0}" +
                                           "HelpLink {2}{0}" +
                                           "InnerException: {3}{0}" +
                                           "InvalidInput: {4}{0}" +
                                           "Message: {5}{0}" +
                                           "Reason: {6}{0}" +
                                           "ResponseString: {7}{0}" +
                                           "Source: {8}{0}" +
                                           "StackTrace: {9}{0}",
		                                   Environment.NewLine,
		                                   ini.ErrorCode,
		                                   ini.HelpLink,
		                                   ini.InnerException != null ? ini.InnerException.ToString() : null,
		                                   ini.InvalidInput,
		                                   ini.Message,
		                                   ini.Reason,
		                                   ini.ResponseString,
		                                   ini.Source,
		                                   ini.StackTrace );
        }

        public CAppsException(GDataRequestException ini)
        {
            // A message "Request failed" with inner message "timed out" gives those two texts on
            // separate lines.
            reason = ini.Message + (ini.InnerException != null ? Environment.NewLine + ini.InnerException.Message : "");
            str = ini.ToString();
            this.allInfo = String.Format(  "HelpLink {1}{0}" +
                                           "InnerException: {2}{0}" +
                                           "Message: {3}{0}" +
                                           "ResponseString: {4}{0}" +
                                           "Source: {5}{0}" +
                                           "StackTrace: {6}{0}",
		                                   Environment.NewLine,
		                                   ini.HelpLink,
		                                   ini.InnerException == null ? "": ( ini.InnerException != null ? ini.InnerException.ToString() : null ),
		                                   ini.Message,
		                                   ini.ResponseString,
		                                   ini.Source,
		                                   ini.StackTrace );
        }

        public CAppsException(Exception ini)
        {
            str = ini.ToString();
            // Only one level is unwrapped, so Reason shows the inner message while AsString keeps
            // the outer exception's full text, captured just above. AllInfo and ErrorCode stay
            // null here.
            if (ini.InnerException != null)
                ini = ini.InnerException;

            reason = ini.Message;

        }

        public string AsString() 
        {
            return str;
        }

    }
}
