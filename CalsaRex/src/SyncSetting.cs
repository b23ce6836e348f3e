/*
 * Options for one sync run, all written to XML except MappingInfoList. The constructor turns
 * IncludeSubfolders on, picks CompareOption.Newer and creates an empty filter, leaving the other
 * flags false.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CalsaRex.Model.Extension;

namespace CalsaRex
{
    [Serializable()]
    public class SyncSetting
    {
        public bool IncludeSubfolders { get; set; }
        public bool CaseSensitive { get; set; }
        public bool DeleteNonExist { get; set; }
        public bool CompareFileSizes { get; set; }
        public bool CompareDate { get; set; }
        public CompareOption SyncCompareOption { get; set; }
        public ActionFilter Filter { get; set; }
        public string ExcludeRootFile { get; set; }

        /// <summary>
        /// [XmlIgnore] keeps this dictionary out of XML, which XmlSerializer cannot write anyway.
        /// It starts null.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, MappingInfo> MappingInfoList { get; set; }

        public SyncSetting()
        {
            IncludeSubfolders = true;
            SyncCompareOption = CompareOption.Newer;
            Filter = new ActionFilter();
        }
    }
}
