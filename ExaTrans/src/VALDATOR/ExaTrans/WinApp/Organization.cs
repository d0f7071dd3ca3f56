/*
 * Models one node of an organization tree with its child organizations and plans. The
 * ShouldSerialize methods follow the serializer naming convention to leave empty children and all
 * plans out of the output. getEnterprisePlan picks one plan from the list, and print writes the
 * subtree to the console depth first.
 */
using System;
using VALDATOR.ExaTrans.WinApp.Common;
using System.Collections.Generic;

namespace VALDATOR.ExaTrans.WinApp
{
    public class Organization
    {
        public string name;
        public string level;
        public bool enabled;
        public string identifier;
        public string statusCode;
        public string statusDescription;

        public List<Organization> children = new List<Organization>();
        public List<Plan> plans = new List<Plan>();

        public bool ShouldSerializechildren()
        {
            //don't serialize the Children array if it has no elements
            return (this.children.Count == 0 ? false : true);
        }

        public bool ShouldSerializeplans()
        {
            //never serialize the plans array
            return (this.plans.Count == 0 ? false : false);
        }

        /// <summary>
        /// Returns the first plan whose chargeType and rateCategory are both exactly "enterprise"
        /// (case-sensitive), or null if none matches.
        /// </summary>
        public Plan getEnterprisePlan()
        {
            foreach(Plan p in this.plans)
            {
                if (p.chargeType.Equals("enterprise") && p.rateCategory.Equals("enterprise"))
                {
                    return p;
                }
            }
            return null;
        }

        public void print(int indent)
        {
            String _indent = String.Empty;
            // Two dashes per level: at indent 2 a line starts with "----+organization: ".
            for (int i = 0; i < indent; i++) _indent += "--";

            Console.WriteLine(_indent + "+organization: " + this.name + " [" + this.level + "]");
            foreach (Organization o in this.children)
            {
                o.print(indent + 1);
            }
        }
    }
}
