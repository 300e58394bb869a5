/*
 * Holds a log level, set to NONE here, and reports logging as enabled in the editor or whenever
 * the level is above NONE.
 */
using UnityEngine;

namespace Melmera
{
	public sealed class DebugU
	{
		/// <summary>
		/// 日志显示等级
		/// </summary>
		public enum LogLevel
		{
			NONE,
			INFO,
			DEBUG
		}

		#region extern field
		static LogLevel m_logLevel = LogLevel.NONE;
		#endregion

		#region properties
		public static bool enabled{
			get { 
				return (Application.isEditor || logLevel > LogLevel.NONE);
			}
		}

		public static LogLevel logLevel {
			get { 
				return m_logLevel;
			}
		}
		#endregion
	}
}
