/*
 * Reads the current time from the DATE response header of web servers, as a coroutine run on a
 * given MonoBehaviour. GetServerTime starts GetServerTimeEnum, which requests each URL in turn and
 * stops at the first header that parses as a date. It then reports the outcome once through the
 * callback.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Melmera {
	public sealed class TimeU
	{
		public const string googleURL = "https://www.google.com";
		public const string baiduURL = "http://www.baidu.com";
		
		public const string PP_LASTDATE_KEY = "PP_LastDate";
		public const string PP_LASTTODAY_KEY = "PP_LastToday";
		
		/// <summary>
		/// Returns at once; the callback runs later, when the coroutine ends.
		/// </summary>
		public static void GetServerTime (MonoBehaviour monoObject, Action<ServerTimeResponse> callback, params string[] url) {
			monoObject.StartCoroutine(GetServerTimeEnum(callback, url));
		}
		
		private static IEnumerator GetServerTimeEnum ( Action<ServerTimeResponse> callback, params string[] url) {
			bool success = false;
			DateTime? date = null;
			// URLs are tried in order, and a missing or unparsable header moves on to the next
			// one.
			for(int i = 0, len = url.Length; i < len; i++) {
				using (WWW _www = new WWW(url[i])) {
					yield return _www;
					
					if(DebugU.enabled) {
						string r = "SERVER TIME HEADERS[" + _www.url + "]:\n";
						for(int j = 0; j < _www.responseHeaders.Count; j++) {
							r += "["+(j+1).ToString("D2")+"][  {" + _www.responseHeaders.Keys.ElementAt(j) + "}: \"" + _www.responseHeaders.Values.ElementAt(j) + "\"  ]\n";
						}
						Debug.Log(r);
					}
					
					if( _www.responseHeaders.ContainsKey("DATE") ) {
						string dateString = _www.responseHeaders["DATE"];
						// For this URL, a header with three or more comma-separated parts keeps
						// only its first two.
						if(_www.url.Equals(googleURL)) {
							string[] s = dateString.Split(new[] { ',' });
							if(s.Length > 2) {
								dateString = s[0] + "," + s[1];
							}
						}
						
						if( !string.IsNullOrEmpty( dateString ) ) {
							Debug.Log(dateString);
							Debug.Log("");
							DateTime parsedDate;
							// success holds the last parse result, so it is true only when the
							// loop breaks on a valid date.
							success = DateTime.TryParse(dateString, out parsedDate);
							if ( success ) {
								date = parsedDate;
								break;
							}
							else {
								if(DebugU.enabled){
									Debug.LogWarning("GetServerTime: DATE header string was malformed " + _www.url + "[" + dateString + "]; ");
								}
							}
						}
					}
					else {
						if(DebugU.enabled){
							Debug.LogWarning("GetServerTime: " + _www.url + " \"DATE\" header was not found;");
						}
					}
				}
			}

			// An empty url array skips the loop and reports failure with a null date.
			if ( callback != null ) {
				callback( new ServerTimeResponse( success, success ? date : null ) );
			}
		}
	}
}
