/*
 * Wraps a DateTime so Unity can serialize it as a hidden string, and it converts implicitly to and
 * from DateTime.
 */
using System;
using UnityEngine;

namespace LANNOLIX.Build
{
    [Serializable]
    public class UDateTime : ISerializationCallbackReceiver
    {
        [HideInInspector]
        public DateTime dateTime;

        [HideInInspector, SerializeField]
        string _dateTime;

        /// <summary>
        /// Converting a null UDateTime throws, because the operator reads the field directly.
        /// </summary>
        public static implicit operator DateTime(UDateTime udt)
        {
            return udt.dateTime;
        }
        public static implicit operator UDateTime(DateTime dt)
        {
            return new UDateTime { dateTime = dt };
        }

        public void OnAfterDeserialize()
        {
            // Parsing uses the current culture, and a failed parse leaves dateTime at
            // DateTime.MinValue.
            DateTime.TryParse(_dateTime, out dateTime);
        }
        public void OnBeforeSerialize()
        {
            // ToString also uses the current culture, so a string saved under one culture may not
            // parse under another.
            _dateTime = dateTime.ToString();
        }

		/// <summary>
		/// Builds a sortable stamp with the date as year, month and day followed by an underscore
		/// and hours and minutes, with each part zero-padded; for example 9:05 gives "0905".
		/// </summary>
		public string ToS3String()
		{
            var dt = this.dateTime;
            var day = (dt.Day < 10 ? "0" : "") + dt.Day.ToString();
            var month = (dt.Month < 10 ? "0" : "") + dt.Month.ToString();
            var dateStr = dt.Year + month + day;
            var ts = dt.TimeOfDay;
            var hours = (ts.Hours < 10 ? "0" : "") + ts.Hours.ToString();
            var mins = (ts.Minutes < 10 ? "0" : "") + ts.Minutes.ToString();
            return dateStr + "_" + hours + mins;
        }
    }
}
