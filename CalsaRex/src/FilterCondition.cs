/*
 * One filter rule: a FilterType plus the condition text it applies.
 */
using System;

namespace CalsaRex
{
    [Serializable()]
    public class FilterCondition
    {
        public FilterType FilterType { get; set; }
        public string Condition { get; set; }

        public FilterCondition(FilterType type, string condition)
        {
            FilterType = type;
            Condition = condition;
        }

        /// <summary>
        /// The parameterless constructor lets serializers create the object first and set its
        /// properties afterwards.
        /// </summary>
        public FilterCondition()
        {
        }
    }
}
