/*
 * Groups FilterCondition entries into a single serializable list.
 */
using System;
using System.Collections.Generic;

namespace CalsaRex
{
    [Serializable()]
    public class ActionFilter
    {
        public List<FilterCondition> Conditions { get; set; }

        public ActionFilter()
        {
            // The list starts empty, never null, so callers can add conditions without a null
            // check.
            Conditions = new List<FilterCondition>();
        }
        
    }
}
