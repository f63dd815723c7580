using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using Babel.Licensing;
using dbLicense = Babel.Licensing.License;
using dbLicenseSignature = Babel.Licensing.LicenseSignature;

/// <summary>
/// Provides extension methods for configuring <see cref="dbLicense"/> instances with fluent syntax.
/// </summary>
internal static class dbLicenseConfigurationExtensions
{
    /// <summary>
    /// Replaces all signature entries of a license with the single unsigned entry.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense WithoutSignature<TLicense>(this TLicense license)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        // Clearing first means the list ends with exactly one entry, "Unsigned", however many
        // signatures were there before.
        license.Signatures.Clear();
        license.Signatures.Add("Unsigned");
        return license;
    }


    /// <summary>
    /// Adds the assembly to the license and sets the license type information from its
    /// product, file version and description attributes.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="assembly">The assembly containing [AssemblyProduct]</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense WithType<TLicense>(this TLicense license, Assembly assembly)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        if (assembly == null)
        {
            throw new ArgumentNullException(nameof(assembly));
        }

        // The assembly's full name is added on every call, even when no product attribute is found
        // and the type stays as it was. Calling this twice adds the name twice.
        license.Signatures.Add(assembly.FullName);

        // Try to get the product name from the [AssemblyProduct] attribute
        if (assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false) is AssemblyProductAttribute[] attributes && attributes.Length > 0)
        {
            // A new LicenseType is built rather than the existing one being edited, so MinVersion,
            // MaxVersion and any earlier values are dropped when it is assigned below.
            var prod = new LicenseType();
            prod.Name = attributes[0].Product;
            // Try to get the file version from the [AssemblyFileVersion] attribute
            if (assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false) is AssemblyFileVersionAttribute[] fileVersions && fileVersions.Length > 0)
            { 
                prod.Version=fileVersions[0].Version;
            }
            

            // Try to get the description from the [AssemblyDescription] attribute

            var description = assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false) as AssemblyDescriptionAttribute[];
            if (description != null)
            {
                if (description.Length > 0)
                {
                    prod.Description = description[0].Description;
                }
            }
            license.Type = prod;
        }

        return license;
    }

    /// <summary>
    /// Adds the signature entry created from a <see cref="string"/>.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="product">The product information.</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense WithType<TLicense>(this TLicense license, string product)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        // The product string goes through dbLicenseSignature.Create and only its Data is stored.
        // The type itself is not touched, unlike the overload that takes an Assembly.
        var sig = dbLicenseSignature.Create(product);
        license.Signatures.Add(sig.Data);

        return license;
    }

    /// <summary>
    /// Sets the license type name using a <see cref="string"/>.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="type">The license type name.</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense WithTypeName<TLicense>(this TLicense license, string type)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        if (type == null)
        {
            throw new ArgumentNullException(nameof(type));
        }

        license.TypeName = type;

        return license;
    }

    /// <summary>
    /// Sets the number of permitted copies of the license.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="permitted">The number of copies permitted</param>
    /// <returns>The license instance for chaining</returns>
    public static TLicense WithUserLimit<TLicense>(this TLicense license, int permitted)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }


        license.PermittedCopies = permitted;
        return license;
    }

    /// <summary>
    /// Sets a generated license type name that starts with the given prefix.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="prefix">The prefix of the generated name.</param>
    /// <param name="count">The number of generated characters after the prefix.</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense WithUniqueTypeName<TLicense>(this TLicense license, string prefix = "", int count = 5)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        if (prefix == null)
        {
            throw new ArgumentNullException(nameof(prefix));
        }

        // The length passed is the prefix length plus count. For example, prefix "RT" with the
        // default count of 5 gives 7. With the default empty prefix it is just count.
        license.TypeName = LicenseExtensions.Encode(prefix, prefix.Length + count);
        return license;
    }

    /// <summary>
    /// Sets the license description.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="description">The description.</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense WithDescription<TLicense>(this TLicense license, string description)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        if (description == null)
        {
            throw new ArgumentNullException(nameof(description));
        }

        license.Description = description;
        return license;
    }

    /// <summary>
    /// Sets the Issued attribute for the license.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="date">The issue date.</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense IssuedOn<TLicense>(this TLicense license, DateTime? date)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        license.IssueDate = date;
        return license;
    }

    /// <summary>
    /// Sets the Expires attribute for the license.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="date">The expiration date.</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense ExpiresAt<TLicense>(this TLicense license, DateTime? date)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        license.ExpirationDate = date;
        return license;
    }

    /// <summary>
    /// Sets the UpdateDueDate attribute for the license update service
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="date">The upgrade due date.</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense UpdateDueAt<TLicense>(this TLicense license, DateTime? date)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        license.UpdateDueDate = date;
        return license;
    }

    /// <summary>
    /// Sets the license user (licensee) with optional details.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="name">The licensee name (required).</param>
    /// <param name="company">The licensee company (optional).</param>
    /// <param name="phone">The licensee phone (optional).</param>
    /// <param name="email">The licensee email (optional).</param>
    /// <param name="data">The licensee data (optional).</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense LicensedTo<TLicense>(
        this TLicense license,
        string name,
        string? company = null,
        string? phone = null,
        string? email = null,
        byte[]? data = null)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        if (name == null)
        {
            throw new ArgumentNullException(nameof(name));
        }

        // An existing Licensee object is reused, so other references to it see the new values.
        var user = license.Licensee ?? new Licensee();
        license.Licensee = user;

        user.Name = name;

        // The optional details are always written. Leaving one out sets it to null and clears what
        // was there before.
        user.Email = email;
        user.Phone = phone;
        user.Company = company;
        user.Data = data;

        return license;
    }

    /// <summary>
    /// Sets the license type (product name, version and description) or model specific information
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="name">The product name.</param>
    /// <param name="version">The product version (optional).</param>
    /// <param name="description">The product description (optional).</param>
    /// <param name="minVersion">The minimum supported version (optional).</param>
    /// <param name="maxVersion">The maximum supported version (optional).</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense LicenseFor<TLicense>(
        this TLicense license,
        string name,
        string? version = null,
        string? description = null,
        string? minVersion = null,
        string? maxVersion = null)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        if (name == null)
        {
            throw new ArgumentNullException(nameof(name));
        }

        // An existing LicenseType is reused. Every optional argument left out overwrites its
        // property with null.
        var product = license.Type ?? new LicenseType();
        license.Type = product;

        product.Name = name;
        product.Version = version;
        product.Description = description;
        product.MinVersion = minVersion;
        product.MaxVersion = maxVersion;

        return license;
    }

    /// <summary>
    /// Removes all feature limitations and leaves only the entry for all features.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense WithAllFeatures<TLicense>(this TLicense license)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        // Clearing first leaves "All" as the only entry, whatever limitations were set before.
        license.FeatureLimitations.Clear();
        license.FeatureLimitations.Add("All");
        return license;
    }

    /// <summary>
    /// Sets the license feature limitations (value-free features that are limited to).
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="names">The feature names to limit.</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense OnlyFeatures<TLicense>(this TLicense license, params string[] names)
        where TLicense : dbLicense

    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        if (names == null)
        {
            throw new ArgumentNullException(nameof(names));
        }

        // The "Limited to" entry is taken out before the names are added. Any other entry already
        // in the list stays, including "All".
        license.FeatureLimitations.Remove("Limited to");

        foreach (var lim in names)
        {
            // Names already in the list are skipped, so repeated calls or repeated names never
            // create duplicates. An empty array only removes "Limited to".
            if (!license.FeatureLimitations.Contains(lim))
            {
                license.FeatureLimitations.Add(lim);
            }
        }
        return license;
    }

    /// <summary>
    /// Adds a <see cref="dbLicense"/> field.  
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="name">The field name.</param>
    /// <param name="value">The field value.</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense WithField<TLicense>(this TLicense license, string name, string value)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        if (name == null)
        {
            throw new ArgumentNullException(nameof(name));
        }

        // Names are compared with ordinal, case-sensitive string equality, so "Club" and "club"
        // count as different fields.
        var field = license.Fields.FirstOrDefault(f => f.Name == name);

        if (field != null)
        {
            // An existing field is never overwritten. A name that is already there throws instead.
            throw new System.InvalidOperationException("Duplicate field");
        }


        field = new Field(name, value);
        license.Fields.Add(field);

        return license;
    }

    /// <summary>
    /// Adds multiple <see cref="dbLicense"/> fields.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="fields">The fields to add.</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense WithFields<TLicense>(this TLicense license, IDictionary<string, string> fields)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        if (fields == null)
        {
            throw new ArgumentNullException(nameof(fields));
        }

        foreach (var kvp in fields)
        {
            // Each key is checked against fields added earlier in this same loop as well as
            // existing ones. If the check fails, the fields added before it stay on the license.
            var field = license.Fields.FirstOrDefault(f => f.Name == kvp.Key);

            if (field != null)
            {
                throw new System.InvalidOperationException("Duplicate field");
            }

            license.Fields.Add(new Field(kvp.Key, kvp.Value));
        }
        return license;
    }

    /// <summary>
    /// Adds fields to the <see cref="dbLicense"/>.  
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="fields">The fields to add.</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense WithFields<TLicense>(this TLicense license, params Field[] fields)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        if (fields == null)
        {
            throw new ArgumentNullException(nameof(fields));
        }

        foreach (var field in fields)
        {
            // As with the dictionary overload, fields added before a duplicate is found are not
            // rolled back.
            var existingField = license.Fields.FirstOrDefault(f => f.Name == field.Name);

            if (existingField != null)
            {
                throw new System.InvalidOperationException("Duplicate field");
            }
            license.Fields.Add(field);
        }

        return license;
    }



    /// <summary>
    /// Adds a feature to the license with the specified value.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="name">The feature name.</param>
    /// <param name="value">The feature value.</param>
    /// <param name="data">The additional data for the feature.</param>
    /// <param name="expires">The feature expiration date (optional).</param>
    /// <param name="scan">The scan data for the feature (optional).</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense WithFeature<TLicense>(
        this TLicense license,
        string name,
        string? value,
        byte[]? data,
        DateTime? expires = null,
        byte[]? scan = default)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        if (name == null)
        {
            throw new ArgumentNullException(nameof(name));
        }

        // Feature names must be unique on the license. A second feature with the same name throws,
        // and the first one is left as it is.
        var feature = license.Features.FirstOrDefault(f => f.Name == name);
        if (feature != null)
        {
            throw new System.InvalidOperationException("Duplicate feature");
        }

        feature = new Feature(name);
        {
            // The value argument is stored as the feature Description.
            feature.Description = value;
            feature.ExpirationDate = expires;
            feature.Data = data;
            // Every feature built here gets a key from LicenseExtensions.Encode("key", 5), the
            // same call used for new restrictions.
            feature.Key = LicenseExtensions.Encode("key", 5);
            feature.Scan = scan;
        }

        license.Features.Add(feature);
        return license;
    }

    /// <summary>
    /// Adds a feature to the license.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="feature">The feature to add.</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense WithFeature<TLicense>(this TLicense license, Feature feature)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        if (feature == null)
        {
            throw new ArgumentNullException(nameof(feature));
        }

        var existing = license.Features.FirstOrDefault(f => f.Name == feature.Name);
        if (existing != null)
        {
            throw new System.InvalidOperationException("Duplicate feature");
        }
        license.Features.Add(feature);
        return license;
    }

    /// <summary>
    /// Adds multiple features to the license.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="features">The features to add.</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense WithFeatures<TLicense>(this TLicense license, params Feature[] features)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        if (features == null)
        {
            throw new ArgumentNullException(nameof(features));
        }

        foreach (var feature in features)
        {
            // Features added before a duplicate is found stay on the license.
            var existing = license.Features.FirstOrDefault(f => f.Name == feature.Name);

            if (existing != null)
            {
                throw new System.InvalidOperationException("Duplicate feature");
            }
            license.Features.Add(feature);
        }

        return license;
    }

    /// <summary>
    /// Adds multiple restrictions to the license.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="restrictions">The restrictions to add.</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense WithRestrictions<TLicense>(this TLicense license, params LicenseRestriction[] restrictions)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        if (restrictions == null)
        {
            throw new ArgumentNullException(nameof(restrictions));
        }

        foreach (var restriction in restrictions)
        {
            // Restrictions are matched by Name. A duplicate throws ArgumentException, while
            // duplicate fields and features throw InvalidOperationException. Restrictions added
            // before the duplicate stay.
            var existing = license.Restrictions.FirstOrDefault(r => r.Name == restriction.Name);

            if (existing != null)
            {
                throw new ArgumentException("Duplicate restriction");
            }
            license.Restrictions.Add(restriction);
        }

        return license;
    }

    /// <summary>
    /// Sets the key restriction of the license.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="value">The key value.</param>
    /// <param name="label">The key label (optional).</param>
    /// <param name="date">The key date (optional).</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense WithKeyRestriction<TLicense>(this TLicense license, string value, string label = "", DateTime? date = default)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        if (value == null)
        {
            throw new ArgumentNullException(nameof(value));
        }

        // The restriction is created on first use and updated in place after that, so calling this
        // again replaces Value, Label and Date. It does not add a second KeyRestriction.
        var restriction = GetOrAddRestriction<KeyRestriction>(license);
        restriction.Value = value;
        restriction.Label = label;
        restriction.Date = date;
        return license;
    }

    /// <summary>
    /// Limits the number of usages of the license.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="count">The maximum number of usages; nothing is changed when null.</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense WithMaxUsages<TLicense>(this TLicense license, int? count)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        // This check is a lifted comparison. Null compares false and passes through to the
        // HasValue check, and zero is accepted.
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(count));
        }

        if (count.HasValue)
        {
            // WithMaxUsages, WithMaxRunTime, WithMaxDays and WithMaxInstances all share one
            // UsageRestriction. Chained calls add limits to it without replacing each other.
            GetOrAddRestriction<UsageRestriction>(license).MaxUsages = count;
        }
        return license;
    }

    /// <summary>
    /// Limits the run time of the licensed program.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="runTime">The maximum run time; nothing is changed when null.</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense WithMaxRunTime<TLicense>(this TLicense license, TimeSpan? runTime)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        // A null run time leaves any run time set earlier in place. It also adds no
        // UsageRestriction.
        if (runTime.HasValue)
        {
            GetOrAddRestriction<UsageRestriction>(license).RunTime = runTime;
        }
        return license;
    }

    /// <summary>
    /// Limits the number of days the license may be used.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="days">The maximum number of days (at least 1); nothing is changed when null.</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense WithMaxDays<TLicense>(this TLicense license, int? days)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        // Zero and negative values throw. Null compares false here and falls through to the
        // HasValue check below.
        if (days < 1)
        {
            throw new ArgumentOutOfRangeException(nameof(days));
        }

        if (days.HasValue)
        {
            GetOrAddRestriction<UsageRestriction>(license).MaxDays = days;
        }
        return license;
    }

    /// <summary>
    /// Limits the number of running instances of the licensed program.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="instances">The maximum number of instances (at least 1); nothing is changed when null.</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense WithMaxInstances<TLicense>(this TLicense license, int? instances)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        // Zero and negative values throw. Null compares false here and skips the update below.
        if (instances < 1)
        {
            throw new ArgumentOutOfRangeException(nameof(instances));
        }

        if (instances.HasValue)
        {
            GetOrAddRestriction<UsageRestriction>(license).MaxInstances = instances;
        }
        return license;
    }

    /// <summary>
    /// Restricts the license to a domain.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="domain">The domain.</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense WithDomain<TLicense>(this TLicense license, string domain)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        if (domain == null)
        {
            throw new ArgumentNullException(nameof(domain));
        }

        // Only one DomainRestriction is kept, so a later call replaces the domain instead of
        // adding a second one.
        GetOrAddRestriction<DomainRestriction>(license).Domain = domain;
        return license;
    }

    /// <summary>
    /// Restricts the license to a machine key.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="machineKey">The machine key.</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense WithMachineKey<TLicense>(this TLicense license, string machineKey)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        if (machineKey == null)
        {
            throw new ArgumentNullException(nameof(machineKey));
        }

        // The machine key is written to the single MachineRestriction shared with
        // WithoutStrictMachineCheck and WithMachineComponents.
        GetOrAddRestriction<MachineRestriction>(license).MachineKey = machineKey;
        return license;
    }

    /// <summary>
    /// Turns off the strict check of the machine restriction.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense WithoutStrictMachineCheck<TLicense>(this TLicense license)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        // Even with no machine key set, this call creates a MachineRestriction so that Strict can
        // be stored on it.
        GetOrAddRestriction<MachineRestriction>(license).Strict = false;
        return license;
    }

    /// <summary>
    /// Sets the machine components the machine restriction is built from.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="components">The machine components.</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense WithMachineComponents<TLicense>(this TLicense license, params string[] components)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        if (components == null)
        {
            throw new ArgumentNullException(nameof(components));
        }

        // The restriction is created even when the array is empty.
        var restriction = GetOrAddRestriction<MachineRestriction>(license);
        // An empty array leaves any earlier Components value unchanged.
        if (components.Length > 0)
        {
            // Components are joined with semicolons. For example, "cpu" and "disk" become
            // "cpu;disk".
            restriction.Components = string.Join(";", components);
        }
        return license;
    }

    /// <summary>
    /// Copies configuration from another dbLicense instance.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="other">The other license instance.</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense WithConfiguration<TLicense>(this TLicense license, TLicense other)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        if (other == null)
        {
            throw new ArgumentNullException(nameof(other));
        }

        // Only the properties below are copied. UpdateDueDate is left as it was on the target.
        license.TypeName = other.TypeName;

        license.IssueDate = other.IssueDate;
        license.ExpirationDate = other.ExpirationDate;
        license.Description = other.Description;
        license.PermittedCopies = other.PermittedCopies;

        if (other.Licensee == null)
        {
            license.Licensee = null;
        }
        else
        {
            // Licensee, Type, Fields, Features and Restrictions are copied through copy
            // constructors or CloneHelper, so later edits to one license do not reach the other
            // through these objects.
            license.Licensee = new Licensee(other.Licensee);
        }

        // Each collection is cleared before copying, so the target ends up matching the source
        // instead of merging with it.
        license.Signatures.Clear();
        foreach (var sig in other.Signatures)
        {
            license.Signatures.Add(sig);
        }

        if (other.Type == null)
        {
            license.Type = null;
        }
        else
        {
            license.Type = new LicenseType(other.Type);
        }

        license.Fields.Clear();
        foreach (var f1 in other.Fields)
        {
            license.Fields.Add(new Field(f1));
        }

        license.Features.Clear();
        foreach (var feature in other.Features)
        {
            license.Features.Add(new Feature(feature));
        }

        license.Restrictions.Clear();
        foreach (var restriction in other.Restrictions)
        {
            // Restrictions are cloned through the LicenseRestriction base type, so each concrete
            // subtype has to survive CloneHelper.Clone.
            license.Restrictions.Add(CloneHelper.Clone<LicenseRestriction>(restriction));
        }

        return license;
    }

    /// <summary>
    /// Restricts the license to a server.
    /// </summary>
    /// <typeparam name="TLicense">The type that inherits from dbLicense.</typeparam>
    /// <param name="license">The license instance.</param>
    /// <param name="server">The server.</param>
    /// <param name="serverKey">The server key (optional).</param>
    /// <returns>The license instance for chaining.</returns>
    public static TLicense WithServer<TLicense>(this TLicense license, string server, string? serverKey = null)
        where TLicense : dbLicense
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        // The server and server key are both overwritten on every call. A null serverKey clears
        // one set earlier.
        var restriction = GetOrAddRestriction<ServerRestriction>(license);
        restriction.Server = server;
        restriction.ServerKey = serverKey;
        return license;
    }

    /// <summary>
    /// Returns the text form of a license document.
    /// </summary>
    /// <param name="document">The license document.</param>
    /// <param name="format">The format (optional).</param>
    /// <returns>The license document as text.</returns>
    public static string ToText(this LicenseDocument document, string format = "")
    {
        if (document == null)
        {
            throw new ArgumentNullException(nameof(document));
        }

        // Only TextLicenseDocument can be turned into text. Any other document type throws
        // ArgumentException.
        if ((object)document is TextLicenseDocument text)
        {
            return text.Serialize(format);
        }

        throw new ArgumentException("Unsupported license document", nameof(document));
    }

    /// <summary>
    /// Creates a license document for the license and signs it with the key.
    /// </summary>
    /// <param name="license">The license instance.</param>
    /// <param name="key">The signing key.</param>
    /// <returns>The signed license document.</returns>
    public static LicenseDocument SignWith(this dbLicense license, LicenseKey key)
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        // A new document is built on each call through the registered factory. The license is
        // added to it before the key is set and the document is signed.
        var document = CreateDocument(license);
        document.Key = key;
        document.Sign();
        return document;
    }

    /// <summary>
    /// Creates a license document for the license and signs it with the given key pair.
    /// </summary>
    /// <param name="license">The license instance.</param>
    /// <param name="publicKey">The public key.</param>
    /// <param name="privateKey">The private key.</param>
    /// <returns>The signed license document.</returns>
    public static LicenseDocument SignWith(this dbLicense license, string publicKey, string privateKey)
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        if (publicKey == null)
        {
            throw new ArgumentNullException(nameof(publicKey));
        }

        // Empty keys are rejected here, before RsaLicenseKey.Create sees them. The exception
        // message is only the parameter name.
        if (publicKey.Length == 0)
        {
            throw new ArgumentException(nameof(publicKey));
        }

        if (privateKey == null)
        {
            throw new ArgumentNullException(nameof(privateKey));
        }

        if (privateKey.Length == 0)
        {
            throw new ArgumentException(nameof(privateKey));
        }

        var key = RsaLicenseKey.Create(publicKey, privateKey);
        return SignWith(license, key);
    }

    /// <summary>
    /// Creates a license document for the license and validates it with the key.
    /// </summary>
    /// <param name="license">The license instance.</param>
    /// <param name="key">The validation key.</param>
    /// <returns>The validated license document.</returns>
    /// <exception cref="ArgumentException">Thrown if the license is not valid.</exception>
    public static LicenseDocument ValidateWith(this dbLicense license, LicenseKey key)
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        // The document is built from the license as it is now. Validate runs on that new document,
        // and any stored document is not used.
        var document = CreateDocument(license);
        document.Key = key;
        // A failed validation throws, so callers never get back an invalid document from this
        // method.
        if (!document.Validate())
        {
            throw new ArgumentException("Invalid license");
        }
        return document;
    }

    /// <summary>
    /// Creates a license document for the license and validates it with the public key.
    /// </summary>
    /// <param name="license">The license instance.</param>
    /// <param name="publicKey">The public key.</param>
    /// <returns>The validated license document.</returns>
    public static LicenseDocument ValidateWith(this dbLicense license, string publicKey)
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        if (publicKey == null)
        {
            throw new ArgumentNullException(nameof(publicKey));
        }

        if (publicKey.Length == 0)
        {
            throw new ArgumentException(nameof(publicKey));
        }

        // A private key is not needed for validation, so null is passed in its place.
        var key = RsaLicenseKey.Create(publicKey, null);
        return ValidateWith(license, key);
    }

    /// <summary>
    /// Creates a license document for the license using the registered document factory.
    /// </summary>
    /// <param name="license">The license instance.</param>
    /// <returns>The license document holding the license.</returns>
    public static LicenseDocument CreateDocument(this dbLicense license)
    {
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        // The factory is looked up by the license's runtime type, not dbLicense. Each subclass
        // used here needs its own ILicenseDocumentFactory<T> registration.
        var factoryType = typeof(ILicenseDocumentFactory<>).MakeGenericType(new Type[] { license.GetType() });
        var factory = LicenseServices.Provider.GetService(factoryType);
        if (factory == null)
        {
            throw new InvalidOperationException("No license document factory registered");
        }

        // GetInterfaceMap throws ArgumentException when the factory does not implement the
        // non-generic ILicenseDocumentFactory, so that case never reaches the null check.
        var interfaceType = factory.GetType().GetInterfaceMap(typeof(ILicenseDocumentFactory)).InterfaceType;
        if (interfaceType == null)
        {
            throw new InvalidOperationException("Invalid license document factory");
        }

        // The first method of the interface is invoked with no arguments. This works only while
        // that method takes no parameters and returns a LicenseDocument.
        var method = interfaceType.GetMethods().FirstOrDefault();
        if (method == null)
        {
            throw new InvalidOperationException("Invalid license document factory");
        }

        var document = (LicenseDocument)method.Invoke(factory, null);
        // If the factory returns null, null is passed back to the caller and the license is not
        // added.
        if (document != null)
        {
            document.AddOrUpdate(license);
        }
        return document;
    }

    /// <summary>
    /// Adds or updates a license in the license document.
    /// </summary>
    /// <typeparam name="T">The license document type.</typeparam>
    /// <param name="document">The license document.</param>
    /// <param name="license">The license to add.</param>
    /// <returns>The license document for chaining.</returns>
    public static T AddLicense<T>(this T document, dbLicense license)
        where T : LicenseDocument
    {
        if (document == null)
        {
            throw new ArgumentNullException(nameof(document));
        }

        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        // AddOrUpdate lets the same license be added again without a duplicate error.
        document.AddOrUpdate(license);
        return document;
    }

    /// <summary>
    /// Removes a license from the license document.
    /// </summary>
    /// <typeparam name="T">The license document type.</typeparam>
    /// <param name="document">The license document.</param>
    /// <param name="license">The license to remove.</param>
    /// <returns>The license document for chaining.</returns>
    public static T RemoveLicense<T>(this T document, dbLicense license)
        where T : LicenseDocument
    {
        if (document == null)
        {
            throw new ArgumentNullException(nameof(document));
        }

        if (license == null)
        {
            throw new ArgumentNullException(nameof(license));
        }

        document.Remove(license);
        return document;
    }

    /// <summary>
    /// Signs the license document with the key.
    /// </summary>
    /// <param name="document">The license document.</param>
    /// <param name="key">The signing key.</param>
    /// <returns>The license document for chaining.</returns>
    public static LicenseDocument SignWith(this LicenseDocument document, LicenseKey key)
    {
        if (document == null)
        {
            throw new ArgumentNullException(nameof(document));
        }

        if (key == null)
        {
            throw new ArgumentNullException(nameof(key));
        }

        // The key is set before Sign because Sign uses the document Key.
        document.Key = key;
        document.Sign();
        return document;
    }

    /// <summary>
    /// Signs the license document with the given key pair.
    /// </summary>
    /// <param name="document">The license document.</param>
    /// <param name="publicKey">The public key.</param>
    /// <param name="privateKey">The private key.</param>
    /// <returns>The license document for chaining.</returns>
    public static LicenseDocument SignWith(this LicenseDocument document, string publicKey, string privateKey)
    {
        if (document == null)
        {
            throw new ArgumentNullException(nameof(document));
        }

        if (publicKey == null)
        {
            throw new ArgumentNullException(nameof(publicKey));
        }

        if (publicKey.Length == 0)
        {
            throw new ArgumentException(nameof(publicKey));
        }

        if (privateKey == null)
        {
            throw new ArgumentNullException(nameof(privateKey));
        }

        if (privateKey.Length == 0)
        {
            throw new ArgumentException(nameof(privateKey));
        }

        // The document's existing key is replaced by the new pair before signing.
        document.Key = RsaLicenseKey.Create(publicKey, privateKey);
        document.Sign();
        return document;
    }

    /// <summary>
    /// Ensures that the license document has a key and is valid.
    /// </summary>
    /// <param name="document">The license document.</param>
    /// <returns>The license document for chaining.</returns>
    /// <exception cref="ArgumentException">Thrown if no key is set or the document is not valid.</exception>
    public static LicenseDocument EnsureValid(this LicenseDocument document)
    {
        if (document == null)
        {
            throw new ArgumentNullException(nameof(document));
        }

        // A missing key is reported separately from a failed validation, so the two causes have
        // different messages.
        if (document.Key == null)
        {
            throw new ArgumentException("License key not set");
        }

        if (!document.Validate())
        {
            throw new ArgumentException("Invalid license");
        }
        return document;
    }

    /// <summary>
    /// Loads the license document from a file.
    /// </summary>
    /// <param name="document">The license document.</param>
    /// <param name="path">The file path.</param>
    /// <returns>The license document for chaining.</returns>
    public static LicenseDocument LoadFrom(this LicenseDocument document, string path)
    {
        if (document == null)
        {
            throw new ArgumentNullException(nameof(document));
        }

        if (path == null)
        {
            throw new ArgumentNullException(nameof(path));
        }

        // FileShare.None holds the file exclusively while it loads, so opening it fails if another
        // handle is open. A missing file throws FileNotFoundException.
        using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None))
        {
            document.Load(stream);
        }
        return document;
    }

    /// <summary>
    /// Saves the license document to a file.
    /// </summary>
    /// <typeparam name="TDocument">The license document type.</typeparam>
    /// <param name="document">The license document.</param>
    /// <param name="path">The file path.</param>
    /// <returns>The license document for chaining.</returns>
    public static TDocument SaveTo<TDocument>(this TDocument document, string path)
        where TDocument : LicenseDocument
    {
        if (document == null)
        {
            throw new ArgumentNullException(nameof(document));
        }

        if (path == null)
        {
            throw new ArgumentNullException(nameof(path));
        }

        // FileMode.Create overwrites an existing file and truncates it first, so an older, longer
        // file leaves no trailing bytes.
        using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
        {
            document.Save(stream);
        }
        return document;
    }

    /// <summary>
    /// Returns the restriction of the given type, adding a new one when the license has none.
    /// </summary>
    private static TRestriction GetOrAddRestriction<TRestriction>(this dbLicense license)
        where TRestriction : LicenseRestriction, new()
    {
        // Only the first restriction of the requested type is used. Every setter built on this
        // helper edits that single instance.
        var restriction = license.Restrictions.OfType<TRestriction>().FirstOrDefault();
        if (restriction == null)
        {
            restriction = new TRestriction();
            // New restrictions get a key from Encode("key", 5) before they are added, the same
            // call used for features.
            restriction.Key = LicenseExtensions.Encode("key", 5);
            license.Restrictions.Add(restriction);
        }
        return restriction;
    }
}
