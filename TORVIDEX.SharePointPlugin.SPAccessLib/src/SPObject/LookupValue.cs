/*
 * Pairs an ID with a value, both kept exactly as passed, and prints them for logging.
 */
namespace TORVIDEX.SharePointPlugin.SPAccessLib.SPObject
{  
    /// <summary>
    /// LookupValue
    /// </summary>
    public class LookupValue
    {
        #region Properties

        /// <summary>
        /// ID
        /// </summary>
        public string ID { get; set; }
        
        /// <summary>
        /// value
        /// </summary>
        public string Value { get; set; }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="value">value</param>
        public LookupValue(string id, string value)
        {
            this.ID = id;
            this.Value = value;
        }

        /// <summary>
        /// to string method
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            // Either part is left out when null or empty, and " / " appears only when both are
            // present. ID "7" with value "Red" gives "{ ID:7 / Value:Red }"; the ID alone gives "{
            // ID:7 }".
            string str = !string.IsNullOrEmpty(this.ID) ? "ID:" + this.ID.ToString() : string.Empty;
            string addStr = !string.IsNullOrEmpty(this.Value) ? "Value:" + this.Value.ToString() : string.Empty;
            str = str + ((str != string.Empty && addStr != string.Empty) ? " / " + addStr : addStr);
            return "{ " + str + " }";
        }
    }
}
