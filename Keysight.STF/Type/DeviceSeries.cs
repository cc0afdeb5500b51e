namespace Keysight.STF.Type
{
    using System.Text.RegularExpressions;

    /// <summary>
    /// Sorts instrument model numbers into a small set of scope families; several product lines
    /// share one family.
    /// </summary>
    public class DeviceSeries
    {
        public enum Scope
        {
            Panther,
            Infiniium,
            RaptorInfiniium,
            Unknown
        };

        // Model regex by series
        private const string PANTHER_MODEL_REGEX = @"(M|D)SO6\w+";
        private const string JACKAL_MODEL_REGEX = @"(M|D)SO-X (2|3)\w+";
        private const string COYOTE_MODEL_REGEX = @"(M|D)SO-X 4\w+";
        private const string LINCOLN_MODEL_REGEX = @"(M|D)SO7\w+";
        private const string OSCAR_MODEL_REGEX = @"(M|D)SO5\w+";
        private const string WOLFHOUND_MODEL_REGEX = @"(M|D)SO-X 6\w+";

        /// <summary>
        /// Infiniium has two possible Regex.
        /// If model has name like "DSA91304A" this is the modern Inciniium we have now.
        /// If model just has form of digits like "548*" this is the old Infiniium we have already replaced with new ones.
        /// </summary>
        private const string INFINIIUM_MODEL_REGEX = @"^(M|D)SO8\w{4}$";
        /// <summary>
        /// The anchored patterns need exactly four word characters after the prefix, so a longer
        /// model with a suffix does not match them.
        /// </summary>
        private const string RAPTOR_MODEL_REGEX = @"^(M|D)SO9\w{4}$";
        private const string STORM_MODEL_REGEX = @"^(M|D)SOS\w{4}$";
        private const string JENGA_MODEL_REGEX = @"^(M|D)SOZ\w{4}$";
        /// <summary>
        /// The old Infiniium models start with "548".
        /// </summary>
        private const string OLD_INFINIIUM_MODEL_REGEX = @"^548";

        /// <summary>
        /// RaptorInfiniium also maps to "Infiniium", so ToScope of this result never gives back
        /// RaptorInfiniium.
        /// </summary>
        static public string ToString(Scope scopeType)
        {
            switch (scopeType)
            {
                case Scope.Panther:
                    return "Panther";
                case Scope.Infiniium:
                    return "Infiniium";
                case Scope.RaptorInfiniium:
                    return "Infiniium";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Matching is exact and case sensitive; any other text, including "Unknown", gives
        /// Scope.Unknown.
        /// </summary>
        static public Scope ToScope(string scopeType)
        {
            switch (scopeType)
            {
                case ("Panther"):
                    return Scope.Panther;
                case ("Infiniium"):
                    return Scope.Infiniium;
                case ("RaptorInfiniium"):
                    return Scope.RaptorInfiniium;
                default:
                    return Scope.Unknown;
            }
        }

        /// <summary>
        /// Returns the series for the passed model number.  Currently returns Infiniium, RaptorInfiniium or Panther
        /// </summary>
        /// <param name="model">model is matched against pre -defined model REGEX values</param>
        /// <returns></returns>
        public static DeviceSeries.Scope GetScopeSeries(string model)
        {
            // Order matters: the unanchored checks run first, and the broad old Infiniium pattern
            // must stay after the exact Infiniium and Raptor checks or it would claim their
            // models. A null model makes Regex.IsMatch throw.
            if (Regex.IsMatch(model, PANTHER_MODEL_REGEX, RegexOptions.IgnoreCase))
            { return Scope.Panther; }

            if (Regex.IsMatch(model, LINCOLN_MODEL_REGEX, RegexOptions.IgnoreCase))
            { return Scope.Panther; }

            if (Regex.IsMatch(model, OSCAR_MODEL_REGEX, RegexOptions.IgnoreCase))
            { return Scope.Panther; }

            if (Regex.IsMatch(model, JACKAL_MODEL_REGEX, RegexOptions.IgnoreCase))
            { return Scope.Panther; }

            if (Regex.IsMatch(model, COYOTE_MODEL_REGEX, RegexOptions.IgnoreCase))
            { return Scope.Panther; }

            if (Regex.IsMatch(model, WOLFHOUND_MODEL_REGEX, RegexOptions.IgnoreCase))
            { return Scope.Panther; }

            if (Regex.IsMatch(model, INFINIIUM_MODEL_REGEX, RegexOptions.IgnoreCase))
            { return Scope.Infiniium; }

            if (Regex.IsMatch(model, RAPTOR_MODEL_REGEX, RegexOptions.IgnoreCase))
            { return Scope.RaptorInfiniium; }

            if (Regex.IsMatch(model, OLD_INFINIIUM_MODEL_REGEX, RegexOptions.IgnoreCase))
            { return Scope.Infiniium; }

            // Storm models are classified as RaptorInfiniium.
            if (Regex.IsMatch(model, STORM_MODEL_REGEX, RegexOptions.IgnoreCase))
            { return Scope.RaptorInfiniium; }

            // Jenga models are classified as Infiniium
            if (Regex.IsMatch(model, JENGA_MODEL_REGEX, RegexOptions.IgnoreCase))
            { return Scope.Infiniium; }

            return Scope.Unknown;
        }
    };
}
