/*
 * Result of a server time query: a success flag and a date. The date falls back to the local
 * DateTime.Now at construction when the query failed or gave no date. A default value has success
 * false and DateTime.MinValue.
 */
using System;

namespace Melmera {
    public struct ServerTimeResponse {
        #region Atributtes
        private bool m_success;
        private DateTime m_date;
        #endregion // Atributtes

        public ServerTimeResponse(bool success, DateTime? date) {
            m_success = success;

            if(m_success) {
                m_date = (date != null) ? date.Value : DateTime.Now;
            } else {
                m_date = DateTime.Now;
            }
        }

        #region Properties
        public bool success {
            get {
                return m_success;
            }
        }

        public DateTime date {
            get {
                return m_date;
            }
        }
        #endregion // Properties
    }
}
