/*
 * Loads a license through the Babel Licensing validator, records the outcome as a LicensingStates
 * value plus optional StateText, and exposes the stored license as display strings and lookups.
 * DeserializeLicenseFile or DeserializeLicense create an instance, then DeserializeLicenseString
 * validates the text, keeps the returned license and maps success or each failure kind to State.
 * Every instance shares one static key generator and validator, built by the first constructor
 * call. Most later members return null, empty or false when no license was stored, but
 * GetLicenseField, GetFeature and GetFields require one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using evdaro.Licensing.Localization;

namespace evdaro.Licensing.Xml
{
    internal class XmlLicense
    {
        /// <summary>
        /// Shared by all instances and created only once; the validator takes its signatures from
        /// this generator.
        /// </summary>
        private static Babel.Licensing.KeyGenerator _keyGenerator;
        private static Babel.Licensing.LicenseValidator _licenseValidator;

        /// <summary>
        /// Stays null when the file is missing or Validate throws, which the null-conditional
        /// members below rely on.
        /// </summary>
        private Babel.Licensing.License _license;
        public string Filename { get; private set; }
        public string ProductName { get; private set; }
        public string FilenameOnly => System.IO.Path.GetFileName(Filename);
        public string LicenseId => _license?.Id ?? "";
        public bool Expires => ExpirationDate != null;
        public DateTimeOffset? IssueDate => _license?.IssueDate?.ToLocalTime();
        public DateTimeOffset? ExpirationDate => _license?.ExpirationDate?.ToLocalTime();
        /// <summary>
        /// Goes negative once the expiration date has passed; null when the license has no
        /// expiration date.
        /// </summary>
        public TimeSpan? ExpiresIn => Expires ? ExpirationDate.Value.ToLocalTime() - DateTime.Now : null;

        public string ExpiresInString
        {
            get
            {
                if (ExpiresIn == null)
                    return "Does not expire";
                else
                {
                    // The ".#" format rounds to one decimal and drops a whole-number zero, so 2.46
                    // days gives "2.5 days" and 1.0 gives "1 days". Half a day fails the days test
                    // and falls to "12 hours". Anything under one hour, including an already-past
                    // date, gives "Expires soon".
                    if (ExpiresIn.Value.TotalDays >= 1) return $"{ExpiresIn.Value.TotalDays:.#} days";
                    if (ExpiresIn.Value.TotalHours >= 1) return $"{ExpiresIn.Value.TotalHours:.#} hours";
                    return "Expires soon";
                }
            }
        }

        public bool OnlineActivationExpires => OnlineActivationExpirationDate != null;
        public DateTimeOffset? OnlineActivationExpirationDate
        {
            get
            {
                // The activation deadline is stored as a license field. DateTimeOffset.Parse uses
                // the current culture and throws if the text is not a date.
                var field = GetField(LicensingConstants.OnlineActivationExpiresField);
                if (field == null) return null;
                return DateTimeOffset.Parse(field.Value).ToLocalTime();
            }
        }
        public TimeSpan? OnlineActivationExpiresIn => OnlineActivationExpires ? OnlineActivationExpirationDate.Value.ToLocalTime() - DateTime.Now : null;
        public string OnlineActivationExpiresInString
        {
            get
            {
                if (OnlineActivationExpiresIn == null)
                    return "Never";
                else
                {
                    // The day and hour forms end in " - ", while "Within the hour" also covers a
                    // deadline that has already passed.
                    if (OnlineActivationExpiresIn.Value.TotalDays >= 1) return $"{OnlineActivationExpiresIn.Value.TotalDays:.#} days - ";
                    if (OnlineActivationExpiresIn.Value.TotalHours >= 1) return $"{OnlineActivationExpiresIn.Value.TotalHours:.#} hours - ";
                    return "Within the hour";
                }
            }
        }

        public string OnlineActivationExpiresSummaryString
        {
            get
            {
                if (OnlineActivationExpires)
                {
                    // Only produces text when the activation field exists; otherwise the summary
                    // is an empty string.
                    return $"An online activation is needed at the latest in {OnlineActivationExpiresInString} on {OnlineActivationExpirationDate?.ToString(CultureInfo.CurrentCulture)} for the license to remain valid.";
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Comparing with true turns a null license or null collection into false.
        /// </summary>
        public bool HasFeatures => _license?.Features?.Any() == true;
        public bool HasFields => _license?.Fields?.Any() == true;
        public bool HasRestrictions => _license?.Restrictions?.Any() == true;

        /// <summary>
        /// Instances come only from the static factory methods below. Time-rollback checking is
        /// turned on, so validation can fail with the TimeRollback status handled in
        /// DeserializeLicenseString.
        /// </summary>
        private XmlLicense()
        {
            if (_keyGenerator == null)
            {
                _keyGenerator = Babel.Licensing.KeyGenerator.FromKeys(XmlLicensing.GetKeyDataFromResources());
            }

            if (_licenseValidator == null)
            {
                _licenseValidator = new Babel.Licensing.LicenseValidator();
                _licenseValidator.SignatureProvider = _keyGenerator;
                _licenseValidator.Configuration.Settings.CheckTimeRollback = true;
            }
        }

        /// <summary>
        /// A null, empty or nonexistent path yields NoLicenseFilePresent without touching the
        /// validator. Read errors, and anything DeserializeLicenseString lets escape, yield
        /// LicenseParsingError.
        /// </summary>
        public static XmlLicense DeserializeLicenseFile(string filename, string productName)
        {
            var xmlLicense = new XmlLicense { Filename = filename, ProductName = productName };

            if (string.IsNullOrEmpty(filename) || !File.Exists(filename))
            {
                xmlLicense.State = LicensingStates.NoLicenseFilePresent;
                return xmlLicense;
            }

            try
            {
                var text = File.ReadAllText(filename);
                xmlLicense.DeserializeLicenseString(text);
            }
            catch (Exception)
            {
                xmlLicense.State = LicensingStates.LicenseParsingError;
                return xmlLicense;
            }

            return xmlLicense;
        }

        /// <summary>
        /// Unlike the file variant, exceptions escaping DeserializeLicenseString are not caught
        /// here and reach the caller.
        /// </summary>
        internal static XmlLicense DeserializeLicense(string licenseString, string productName)
        {
            var xmlLicense = new XmlLicense { Filename = null, ProductName = productName };
            xmlLicense.DeserializeLicenseString(licenseString);
            return xmlLicense;
        }

        private void DeserializeLicenseString(string licenseString)
        {
            try
            {
                // On failure this throws, so _license keeps its previous value, which is null for
                // a fresh instance.
                _license = _licenseValidator.Validate(licenseString, null, null);

                // string.Equals is ordinal and case-sensitive, so a license for "App" does not
                // match the product name "app". A trial license overrides ValidLicensePresent with
                // Trial.
                if (_license.Product.Name != null && _license.Product.Name.Equals(ProductName))
                {
                    State = LicensingStates.ValidLicensePresent;

                    if (_license.IsTrial)
                        State = LicensingStates.Trial;
                }
                else
                    State = LicensingStates.LicenseForWrongProduct;
            }
            catch (FileNotFoundException)
            {
                // StateText is left unset on this path.
                State = LicensingStates.NoLicenseFilePresent;
            }
            catch (Babel.Licensing.LicenseException lex)
            {
                // A wrapped missing file is treated the same as a direct FileNotFoundException.
                if (lex.InnerException is FileNotFoundException)
                {
                    State = LicensingStates.NoLicenseFilePresent;
                }
                else
                {
                    // Statuses map onto four states. A Valid status carried by an exception still
                    // counts as a valid license. Any unlisted status throws from inside this catch
                    // block, so the following catch does not handle it.
                    switch (lex.Status)
                    {
                        case Babel.Licensing.LicenseStatus.InternalError:
                        case Babel.Licensing.LicenseStatus.BadLicenseFormat:
                        case Babel.Licensing.LicenseStatus.AssemblyNotSigned:
                        case Babel.Licensing.LicenseStatus.AssemblyNotLicensed:
                        case Babel.Licensing.LicenseStatus.ComponentNotLicensed:
                        case Babel.Licensing.LicenseStatus.NoSignature:
                        case Babel.Licensing.LicenseStatus.NoPublicKey:
                        case Babel.Licensing.LicenseStatus.InvalidSignature:
                        case Babel.Licensing.LicenseStatus.BadRestrictionFormat:
                        case Babel.Licensing.LicenseStatus.MultipleLicenseValidationErrors:
                            State = LicensingStates.LicenseParsingError;
                            break;
                        case Babel.Licensing.LicenseStatus.TimeRollback:
                            State = LicensingStates.TimeRollback;
                            break;
                        case Babel.Licensing.LicenseStatus.LicenseExpired:
                            State = LicensingStates.LicenseExpired;
                            break;
                        case Babel.Licensing.LicenseStatus.InvalidRestriction:
                        case Babel.Licensing.LicenseStatus.RestrictionExpired:
                            State = LicensingStates.RestrictionExpired;
                            break;
                        case Babel.Licensing.LicenseStatus.Valid:
                            State = LicensingStates.ValidLicensePresent;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                    // Only library failures other than a missing file set StateText here.
                    StateText = XmlLicensing.GetStateText(lex);
                }
            }
            catch (Exception ex)
            {
                // Also catches errors after a successful Validate, such as a null Product. In that
                // case _license stays set while State reports a parsing error.
                State = LicensingStates.LicenseParsingError;
                StateText = XmlLicensing.GetStateText(ex);
            }
        }

        public LicensingStates State { get; internal set; }

        public string Licensee
        {
            // Prefers the licensee name and falls back to the email. Returns null with no license
            // or no licensee.
            get { return _license?.Licensee != null ? ((_license.Licensee.Name != null) ? _license.Licensee.Name : _license.Licensee.Email) : null; }
        }

        /// <summary>
        /// Builds one line per item, joined with CRLF. With no license it returns a single line
        /// showing the state. Only LicenseException is caught; other exceptions reach the caller.
        /// </summary>
        public string GetSummaryText()
        {
            try
            {
                var lines = new List<string>();

                if (_license == null)
                {
                    lines.Add(string.Format(Strings.sdx, State.ToString()));
                    return string.Join("\r\n", lines);
                }

                // The "G" format uses the current culture, so the output varies by locale.
                if (IssueDate != null) lines.Add(string.Format(Strings.sdp, IssueDate.Value.ToString("G")));
                if (_license.Licensee != null) lines.Add(string.Format(Strings.sdq, _license.Licensee.Name, _license.Licensee.Email));
                if (ExpirationDate != null)
                    lines.Add(string.Format(Strings.sds, ExpirationDate.Value.ToString("G")));
                else
                    lines.Add(Strings.sdf);
                if (HasRestrictions)
                {
                    lines.Add(Strings.sdo);

                    foreach (var r in _license.Restrictions)
                    {
                        if (r is Babel.Licensing.UsageRestriction usage)
                        {
                            // A lone tab line separates each usage or value restriction from the
                            // one before.
                            lines.Add("\t");
                            if (usage.ExpirationDate != null) lines.Add($"\tExpiration Date: {usage.ExpirationDate:G}");
                            if (usage.MaxCount != null) lines.Add($"\tMaximum Count: {usage.MaxCount}");
                            // Prints the current run count over the maximum, e.g. "3 / 10".
                            if (usage.MaxRunCount != null) lines.Add($"\tMaximum Run Count: {usage.RunCount} / {usage.MaxRunCount}");
                            if (usage.RunTime != null) lines.Add($"\tRun Time: " + usage.MaxRunTime.ToSummaryString() + $" / " + usage.RunTime.ToSummaryString());
                        }
                        else
                        {
                            if (r is Babel.Licensing.ValueRestriction valueRestriction)
                            {
                                lines.Add("\t");
                                if (valueRestriction.ExpirationDate != null) lines.Add($"\tExpiration Date: {valueRestriction.ExpirationDate:G}");
                                if (valueRestriction.Value != null)
                                {
                                    lines.Add($"\tValue: " + valueRestriction.Value);
                                }
                            }
                            else
                            {
                                // Restrictions of other types show only their unformatted
                                // expiration date, with no separator line.
                                lines.Add($"\tExpiration Date: {r.ExpirationDate}");
                            }
                        }
                    }
                }
                else
                {
                    lines.Add(Strings.sdn);
                }
                if (HasFeatures)
                {
                    lines.Add(Strings.sdj);

                    foreach (var p in _license.Features)
                    {
                        // A feature with an expiry appears as its name followed by the date in
                        // angle brackets; one without appears as the bare name.
                        lines.Add($"\t{p.Name}{(p.ExpirationDate.HasValue ? $" <{p.ExpirationDate.Value:G}>" : "")}");
                    }
                }
                else
                {
                    lines.Add(Strings.sdl);
                }
                if (HasFields)
                {
                    lines.Add(Strings.sdk);

                    foreach (var f in _license.Fields)
                    {
                        lines.Add($"\t{f.Name}: {f.Value}");
                    }
                }
                else
                {
                    lines.Add(Strings.sdm);
                }

                return string.Join("\r\n", lines);
            }
            catch (Babel.Licensing.LicenseException lex)
            {
                if (lex.InnerException is FileNotFoundException)
                    return Strings.sdw;
                else
                    return string.Format(Strings.sdh, lex.Message, lex.Status.ToString());
            }
        }

        /// <summary>
        /// Matches the first feature by name, ignoring case under the current culture. The license
        /// and its Features must not be null.
        /// </summary>
        public LicenseReportField GetLicenseField(string featureName)
        {
            var feature = _license.Features.FirstOrDefault(f => f.Name.Equals(featureName, StringComparison.CurrentCultureIgnoreCase));
            if (feature == null)
                return null;

            var lrf = new LicenseReportField { Name = featureName };

            // Feature data is decoded as UTF-8 text; null or zero-length data gives a null Value.
            lrf.Value = feature.Data != null && feature.Data.Length != 0 ? Encoding.UTF8.GetString(feature.Data) : null;

            lrf.Description = feature.Description;

            lrf.ExpirationDate = feature.ExpirationDate;
            // Compares local now against the raw expiration date, e.g. an expiry of yesterday
            // gives Expired true, and no expiry gives false.
            lrf.Expired = feature.ExpirationDate.HasValue && (DateTime.Now > feature.ExpirationDate.Value);

            return lrf;
        }

        public Field GetField(string featureName)
        {
            // Returns null when no license is loaded. The new Field carries the name as requested
            // rather than its stored casing.
            var field = _license?.Fields.FirstOrDefault(f => f.Name.Equals(featureName, StringComparison.CurrentCultureIgnoreCase));
            if (field == null)
                return null;

            return new Field { Name = featureName, Value = field.Value };
        }

        public Babel.Licensing.LicenseRestriction GetRestriction(string name)
        {
            return _license?.Restrictions.FirstOrDefault(r => r.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Returns null for an unknown feature; otherwise reports only whether it has expired.
        /// </summary>
        public LicensingState GetFeature(string featureName)
        {
            var field = GetLicenseField(featureName);
            return field == null ? null : new LicensingState { IsExpired = field.Expired };
        }

        /// <summary>
        /// Returns every field with the name, possibly an empty list, and requires a loaded
        /// license.
        /// </summary>
        public List<Field> GetFields(string fieldName)
        {
            return _license.Fields.Where(f => f.Name.Equals(fieldName, StringComparison.CurrentCultureIgnoreCase))
                .Select(f => new Field { Name = fieldName, Value = f.Value })
                .ToList();
        }

        /// <summary>
        /// Unlike the summary, no space separates the name and the bracketed date, and entries are
        /// joined with "; ".
        /// </summary>
        public string FeaturesString
        {
            get
            {
                if (!HasFeatures)
                    return String.Empty;
                List<string> features = new List<string>();
                foreach (Babel.Licensing.Feature feature in _license.Features)
                    features.Add(feature.Name + (feature.ExpirationDate.HasValue ? $"<{feature.ExpirationDate.Value:G}>" : ""));
                return string.Join("; ", features);
            }
        }

        public string FieldsString
        {
            get
            {
                if (_license == null || _license.Fields == null)
                    return String.Empty;
                // Hides the online activation field. Result is "N/A" when no other field remains,
                // and empty when there is no license or field collection.
                IEnumerable<Babel.Licensing.Field> iFields = _license.Fields.Where(f => f.Name != LicensingConstants.OnlineActivationExpiresField);
                if (iFields != null && iFields.Any())
                {
                    List<string> fields = new List<string>();
                    foreach (Babel.Licensing.Field field in iFields)
                        fields.Add(field.Name + " = " + field.Value);
                    return string.Join(", ", fields);
                }
                else
                    return "N/A";
            }
        }

        public string RestrictionsString
        {
            get
            {
                if (!HasRestrictions)
                    return String.Empty;
                List<string> restrictions = new List<string>();
                foreach (Babel.Licensing.LicenseRestriction restriction in _license.Restrictions)
                {
                    // A value restriction shows as "Name <Value"; any other restriction shows only
                    // "Name <".
                    if (restriction is Babel.Licensing.ValueRestriction valueRestriction)
                        restrictions.Add(valueRestriction.Name + " <" + valueRestriction.Value);
                    else
                        restrictions.Add(restriction.Name + " <");
                }
                return string.Join(", ", restrictions);
            }
        }

        /// <summary>
        /// A Trial license is not counted as valid here.
        /// </summary>
        public bool IsValid { get { return State == LicensingStates.ValidLicensePresent; } }
        /// <summary>
        /// Null unless a validation failure other than a missing file set it.
        /// </summary>
        public string StateText { get; set; }
    }
}
