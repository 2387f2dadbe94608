/*
 * Data carriers for a licensing exchange: a request and responses about a computer stamp, granted
 * license, license status dates and uploaded log files. Each class overrides ToString to print its
 * properties as an indented block between braces. Two enums hold the license status and client
 * license tiers, each member with a DescriptionAttribute text that CommonUtilities.GetDescription
 * returns.
 */
namespace FennoBex
{
    using System;
    using System.ComponentModel;
    using System.Text;

    /// <summary>
    /// Only this class and LicenseRequest carry [Serializable]; LicenseResponse and UploadResponse
    /// do not.
    /// </summary>
    [Serializable]
    public class ComputerResponse
    {
        public string ComputerStamp { get; set; }
        public string Email { get; set; }
        public string Company { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        /// <summary>
        /// Nullable, so a response can leave the grant unset; ToString then prints nothing after
        /// the colon.
        /// </summary>
        public int? LicenseGranted { get; set; }
        public string VerificationStamp { get; set; }

        public override string ToString()
        {
            var result = new StringBuilder();
            result.AppendLine("LicenseResponse {");
            result.AppendLine($"    ComputerStamp : {this.ComputerStamp}");
            result.AppendLine($"    Email : {this.Email} ");
            result.AppendLine($"    Name : {this.Name} ");
            result.AppendLine($"    Company : {this.Company} ");
            result.AppendLine($"    Phone : {this.Phone} ");
            result.AppendLine($"    LicenseGranted : {this.LicenseGranted}");
            result.AppendLine($"    VerificationStamp : {this.VerificationStamp}");
            result.AppendLine("}");
            return result.ToString();
        }
    }

    [Serializable]
    public class LicenseRequest
    {
        public string ComputerStamp { get; set; }
        /// <summary>
        /// Virtual, unlike the other properties, so a subclass can override how Email is read or
        /// stored.
        /// </summary>
        public virtual string Email { get; set; }
        public string Company { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        /// <summary>
        /// A plain int, while the responses use int? for LicenseGranted.
        /// </summary>
        public int LicenseRequested { get; set; }
        public string VerificationStamp { get; set; }

        public override string ToString()
        {
            var result = new StringBuilder();
            result.AppendLine("LicenseRequest {");
            result.AppendLine($"    Email : {this.Email} ");
            result.AppendLine($"    Name : {this.Name} ");
            result.AppendLine($"    Company : {this.Company} ");
            result.AppendLine($"    Phone : {this.Phone} ");
            result.AppendLine($"    LicenseRequested : {this.LicenseRequested}");
            result.AppendLine($"    ComputerStamp : {this.ComputerStamp}");
            result.AppendLine($"    VerificationStamp : {this.VerificationStamp}");
            result.AppendLine("}");
            return result.ToString();
        }
    }

    public class LicenseResponse
    {
        public string ComputerStamp { get; set; }
        /// <summary>
        /// Holds a plain int; GetEnumn&lt;LicenseStatus&gt; turns it into the enum, so 3 gives
        /// LicenseStatus.LicenseGranted.
        /// </summary>
        public int LicenseStatus { get; set; }
        public int? LicenseGranted { get; set; }
        /// <summary>
        /// Both grant dates are nullable, and ToString formats them with the current culture.
        /// </summary>
        public DateTime? GrantDateFrom { get; set; }
        public DateTime? GrantDateTo { get; set; }
        public string VerificationStamp { get; set; }

        public override string ToString()
        {
            var result = new StringBuilder();
            result.AppendLine("LicenseResponse {");
            result.AppendLine($"    ComputerStamp : {this.ComputerStamp}");
            result.AppendLine($"    LicenseStatus : {this.LicenseStatus}");
            result.AppendLine($"    LicenseGranted : {this.LicenseGranted}");
            result.AppendLine($"    GrantDateFrom : {this.GrantDateFrom}");
            result.AppendLine($"    GrantDateTo : {this.GrantDateTo}");
            result.AppendLine($"    VerificationStamp : {this.VerificationStamp}");
            result.AppendLine("}");
            return result.ToString();
        }
    }

    public class UploadResponse
    {
        public string ComputerStamp { get; set; }
        /// <summary>
        /// May be null or empty.
        /// </summary>
        public string[] UploadedLogFiles { get; set; }

        public override string ToString()
        {
            var result = new StringBuilder();
            result.AppendLine("UploadResponse {");
            result.AppendLine($"    ComputerStamp : {this.ComputerStamp}");
            result.AppendLine(" UploadedLogFiles :");
            // A response whose UploadedLogFiles was never set lists none.
            foreach(var item in this.UploadedLogFiles ?? new string[0])
            {
                result.AppendLine($"                  : {item}");
            }
            result.AppendLine("}");
            return result.ToString();
        }
    }

    /// <summary>
    /// GetDescription returns the member's Description text, and "-" for Unknown.
    /// </summary>
    public enum LicenseStatus
    {
        [Description("-")]
        Unknown = 0,
        [Description("Požadavek na aktivaci odeslán, zkontrolujte prosím Váš email.")]
        Created = 1,
        [Description("Email žadatele potvrzen, čeká se na aktivaci licence.")]
        EmailConfirmed = 2,
        [Description("Licence aktivována.")]
        LicenseGranted = 3,
        [Description("Přidělená licence změněna poskytovatelem.")]
        Updated = 4
    }

    /// <summary>
    /// GetEnumEntries on this type gives {0: "Demo", 1: "SingleDb", 2: "MultiDb"}.
    /// </summary>
    public enum LicenseValueClient
    {
        [Description("DEMO-verze")]
        Demo = 0,
        [Description("Práce s jedným repositářem REDAS-MK520 s automatickou synchronizací")]
        SingleDb = 1,
        [Description("Práce s vícero repozitářemi REDAS-MK520")]
        MultiDb = 2
    }
}
