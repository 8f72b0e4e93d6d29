/*
 * Reads the reconnect pause length for TimeoutOpenSqlConnection from the registry database
 * settings, and falls back to 10000 milliseconds when no value is stored. The registry is read
 * again on every get.
 */
using System;
using PrivaLio;
using System.Diagnostics;

namespace sessioninterfaces.SRSConfigurationReporting
{
	public class TimeoutSqlConnectionRegistryReader
	{
		/// <summary>
		/// Fallback used when the registry value is null.
		/// </summary>
		private int connectionTimeout = 10000; //msec

		/// <summary>
		/// Returns the default for null; otherwise parses the value's text with Int32.TryParse, and
		/// traces any exception as a warning.
		/// </summary>
		private int pareseStringToInt(object tmVal, int defaultTimeOutValue)
		{
			string sTimoutValue = null;
			int iTimoutValue = defaultTimeOutValue;

			try
			{
				if (tmVal != null)
				{
					sTimoutValue = tmVal.ToString();
					Int32.TryParse(sTimoutValue, out iTimoutValue);
				}
			}
			catch (Exception er)
			{
				Trace.TraceWarning("Cannot parase register string to integer value. Error message = {0}", er.ToString());
			}
			return iTimoutValue;
		}

		private object getRegistryTmValue(string key)
		{
			return DB_Utils.GetRegistryDBSetting(DB_Settings.MandatoryPath,
														DB_Settings.DbMandatoryPathName,
														key);
		}

		public int ConnectionTimeout
		{
			get
			{
				// The key name comes from SQLConfigurationReportingUtils, while the path and name
				// come from DB_Settings.
				return pareseStringToInt(getRegistryTmValue(SQLConfigurationReportingUtils.ReconnectTimeoutName), connectionTimeout);
			}
		}
	}
}
