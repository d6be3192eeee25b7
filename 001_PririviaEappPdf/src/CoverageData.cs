/*
 * Describes one coverage for premium work. A CoverageInfo carries a plan item's group id, units,
 * smoker class and optional key. A CoverageData pairs a base plan with sorted, string-keyed rider
 * and benefit collections and an agent policy fee that starts at zero.
 */
using System.Collections.Generic;
using System.Collections;

namespace Pririvia.Eapp.Pdf
{
    public class CoverageInfo
    {
        public string GroupId;
        public SmokerEnumeration Smoker;
        public double Units;
        public string Key;

        /// <summary>
        /// Leaves Key null; use the four-argument constructor when the item needs a key.
        /// </summary>
        public CoverageInfo(string groupId, double units, SmokerEnumeration smoker)
        {
            this.GroupId = groupId;
            this.Units = units;
            this.Smoker = smoker;
        }
        public CoverageInfo(string groupId, double units, SmokerEnumeration smoker, string key)
        {
            this.GroupId = groupId;
            this.Units = units;
            this.Smoker = smoker;
            this.Key = key;
        }
    }

    // This is the set of objects composing a coverage.
    // Eg a base plan and its riders.
    public class CoverageData
    {
        public CoverageInfo BasePlan;
        public double AgentPolicyFee = 0;
        /// <summary>
        /// SortedList keeps entries ordered by key and throws on Add of a duplicate key.
        /// </summary>
        public SortedList<string,CoverageInfo> RiderCollection = new SortedList<string,CoverageInfo>();
        public SortedList<string, CoverageInfo> BenefitCollection = new SortedList<string, CoverageInfo>();

        public CoverageData(CoverageInfo basePlan)
        {
            this.BasePlan = basePlan;
        }
        public CoverageData(string groupId, double units, SmokerEnumeration smoker)
        {
            // Built through the three-argument constructor, so the base plan's Key stays null.
            this.BasePlan = new CoverageInfo(groupId, units, smoker);
        }
    }
}
