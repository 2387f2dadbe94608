/*
 * Base of the row classes: it carries a row id and a folder id, both zeroed on construction, and a
 * reflection helper that maps the public properties of a type to display texts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace JalriVex.Database.Rows
{
    public class RoBase
    {
        internal long RowId { get; set; }
        internal long FolderId { get; set; }

        internal RoBase()
        {
            RowId = 0;
            FolderId = 0;
        }

        // creates dictionary of property name in upper case : its description
        internal static Dictionary<string, string> GetPropertiesDescription(Type type, bool onlyHavingDescription = false)
        {
            Dictionary<string, string> ret = new Dictionary<string, string>();

            // Only public properties are listed, so internal ones such as RowId never appear. Keys
            // are upper-cased names, so two properties whose names differ only by case would make
            // Add throw.
            foreach (PropertyInfo pr in type.GetProperties())
            {
                Dictionary<string, object> attrs = pr.GetCustomAttributes(typeof(DescriptionAttribute), true).ToDictionary(a => a.GetType().Name, a => a);

                if (attrs.ContainsKey("DescriptionAttribute"))
                {
                    ret.Add(pr.Name.ToUpper(), ((DescriptionAttribute)attrs["DescriptionAttribute"]).Description);
                }
                else if (!onlyHavingDescription)
                {
                    ret.Add(pr.Name.ToUpper(), pr.Name);
                }
            }
            return ret;
        }
    }
}
