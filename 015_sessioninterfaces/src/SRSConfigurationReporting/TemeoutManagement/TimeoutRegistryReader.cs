/*
 * Implements IDatabaseTimeout by reading each timeout from the registry database settings on every
 * property get. When a value is missing, the matching field default is used instead. Nothing is
 * cached, so a changed registry value takes effect on the next read.
 */
using System;
using PrivaLio;
using System.Diagnostics;

namespace sessioninterfaces.SRSConfigurationReporting.TemeoutManagement
{
	public class TimeoutRegistryReader : IDatabaseTimeout
	{
		/// <summary>
		/// Fallback connection timeout, used when the registry value is null.
		/// </summary>
		private int connectionTimeout = 600;
		/// <summary>
		/// Fallback operation timeout, used when the registry value is null.
		/// </summary>
		private int operationTimeout = 1800;
		#region ITimeout Members

		/// <summary>
		/// Returns the default for null; otherwise the value's text goes through Int32.TryParse,
		/// and any exception is traced as a warning.
		/// </summary>
		private int pareseStringToInt(object tmVal, int defaultTimeOutValue)
		{
			string sTimoutValue = null;
			int iTimoutValue = defaultTimeOutValue;
			try
			{
				if( tmVal != null )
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

		/// <summary>
		/// Reads the given key under the fixed path and name from DB_Settings.
		/// </summary>
		private object getRegistryTmValue(string key)
		{
			return DB_Utils.GetRegistryDBSetting(DB_Settings.MandatoryPath,
														DB_Settings.DbMandatoryPathName,
														key);
		}

		/// <summary>
		/// Reads the registry on every get.
		/// </summary>
		public int ConnectionTimeout
		{
			get
			{
				return pareseStringToInt(getRegistryTmValue(DB_Settings.DbMandatoryConnectionTimeoutName), connectionTimeout);
			}
		}

		/// <summary>
		/// This is the value DatabaseToolsFactory passes on as the operation timeout.
		/// </summary>
		public int OperationTimeout
		{
			get
			{
				return pareseStringToInt(getRegistryTmValue(DB_Settings.DbMandatoryOperationTimeoutName), operationTimeout);
			}
		}

		#endregion
	}
}
