using System;
using System.Collections.Generic;


namespace PIN_Sentry
{
    /// <summary>
    ///  holds one password entry
    /// </summary>
    public class clsPassRecord : IComparable<clsPassRecord>
    {
        /// <summary>
        /// save the original text line
        /// </summary>
        public String sOrigLine;
        
        /// <summary>
        /// record description / should be unique
        /// </summary>
        public String sDescription { get; set; }          //record description / should be unique
        
        /// <summary>
        /// name value pair for the record data
        /// </summary>
        public List<clsNameValuePair> liDescAndData { get; set; }       //name value pair for the record data

        
        /// <summary>
        /// Used by List.Sort in LoadPasswordsFromFile. The comparison is culture-sensitive and
        /// throws if this record's sDescription is null.
        /// </summary>
        public Int32 CompareTo(clsPassRecord other)
        {
            return this.sDescription.CompareTo(other.sDescription);
        }
    }

    /// <summary>
    /// holds the name value combination
    /// </summary>
    public class clsNameValuePair
    {
        public String sDesc { get; set; }              //decription of the data
        public String sData { get; set; }              //data holder
    }
}
