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
		static LogLevel ao = LogLevel.NONE;
		#endregion

		#region properties
		public static bool enabled{
			get { 
				// The editor always counts as enabled. On a device, only a level above NONE does.
				return (Application.isEditor || logLevel > 0);
			}
		}

		public static LogLevel logLevel {
			get { 
				return ao;
			}
		}
		#endregion
	}
}
