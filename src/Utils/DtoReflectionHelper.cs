using System.Data.Common;
using System.Reflection;
using Prireto.Common.Core.Extensions;

namespace Prireto.Common.Core.Utils;

/// <summary>
/// Copies values between objects by matching public instance property names. A source property with
/// no same-named public target property is ignored; a failed set with an ArgumentException is
/// skipped and copying goes on.
/// </summary>
public static class DtoReflectionHelper
{
    /// <summary>
    /// Create a data transfer object of type T and copy all corresponding public properties of an instances of type TDto into the newly created data transfer object.
    /// </summary>
    /// <param name="source">Instance to read the source properties from.</param>
    /// <typeparam name="T">Data transfer type to create and copy properties to.</typeparam>
    /// <returns></returns>
    public static T FromDataTransferObject<T>(object source)
    {
        // T needs a public parameterless constructor; otherwise Activator.CreateInstance throws
        // here, outside the try block, and the exception reaches the caller.
        T copy = (T)Activator.CreateInstance(typeof(T))!;
        var srcType = source.GetType();
        var objType = copy!.GetType();

        PropertyInfo? propInfo = null;
        foreach (PropertyInfo sourcePropertyInfo in srcType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
        {
            try
            {
                // Matching is by name only. If the types differ, SetValue throws
                // ArgumentException, and the property keeps its default.
                propInfo = objType.GetProperty(sourcePropertyInfo.Name, BindingFlags.Instance | BindingFlags.Public);
                if (propInfo != null)
                {
                    propInfo.SetValue(copy, sourcePropertyInfo.GetValue(source));
                }
            }
            catch (ArgumentException argEx)
            {
                if (!string.IsNullOrEmpty(argEx.Message))
                {
                }
            }
            catch (Exception exception)
            {
                if (!string.IsNullOrEmpty(exception.Message))
                {
                    // Any exception other than ArgumentException, such as one thrown inside a
                    // getter or setter, makes the whole method return default(T) instead of a
                    // partial copy.
                    return default;
                }
            }
        }

        return copy;
    }

    /// <summary>
    /// Update properties of a data transfer object T from an instance of type TDto.
    /// </summary>
    /// <param name="target">Instance of type T to update</param>
    /// <param name="source">Instance of type TDto containing properties used to update T.</param>
    /// <typeparam name="T">Data transfer type to create and copy properties to.</typeparam>
    public static void UpdateFromDataTransferObject<T>(T target, object source)
    {
        var srcType = source.GetType();
        // Properties are looked up on the static type T, not on the runtime type of target, so
        // properties declared only on a derived runtime type are not written.
        var objType = typeof(T);

        PropertyInfo? propInfo = null;
        foreach (PropertyInfo sourcePropertyInfo in srcType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
        {
            try
            {
                propInfo = objType.GetProperty(sourcePropertyInfo.Name, BindingFlags.Instance | BindingFlags.Public);
                if (propInfo != null)
                {
                    propInfo.SetValue(target, sourcePropertyInfo.GetValue(source));
                }
            }
            catch (ArgumentException argEx)
            {
                if (!string.IsNullOrEmpty(argEx.Message))
                {
                }
            }
            catch (Exception exception)
            {
                if (!string.IsNullOrEmpty(exception.Message))
                {
                    // An exception other than ArgumentException stops the loop, so the properties
                    // already copied stay updated while the rest keep their old values.
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Update properties of a data transfer object T from an instance of type TDto.
    /// When property keys are given, those properties and CreateDate are skipped.
    /// DateTime and Nullable DateTime values are optionally marked as UTC.
    /// </summary>
    /// <param name="target">Instance of type T to update</param>
    /// <param name="source">Instance of type TDto containing properties used to update T.</param>
    /// <typeparam name="T">Data transfer type to create and copy properties to.</typeparam>
    public static void UpdateDataTransferObjectFromSource<T>(T target, object source, string[]? propKeys = null, bool setKindUtc = true)
    {
        var srcType = source.GetType();
        var objType = typeof(T);

        PropertyInfo? propInfo = null;
        foreach (PropertyInfo sourcePropertyInfo in srcType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
        {
            // Without propKeys every property is copied, including CreateDate. With propKeys, both
            // the listed names and CreateDate are skipped. && binds tighter than ||, so the
            // CreateDate exclusion applies only when propKeys is given.
            if (propKeys == null || !propKeys.Contains(sourcePropertyInfo.Name) && sourcePropertyInfo.Name != "CreateDate")
            {
                try
                {
                    propInfo = objType.GetProperty(sourcePropertyInfo.Name, BindingFlags.Instance | BindingFlags.Public);
                    if (propInfo != null)
                    {
                        object? value = sourcePropertyInfo.GetValue(source);
                        // The raw value is written first and then overwritten with the UTC-kind
                        // value below, so the target sees the property set twice.
                        propInfo.SetValue(target, value);
                        if(setKindUtc && propInfo.PropertyType == typeof(DateTime) && value is DateTime)
                        {
                            DateTime v = (DateTime)value;
                            v = v.SetKindUtc();
                            propInfo.SetValue(target, v);
                        }
                        // A boxed DateTime? that holds a value boxes as a plain DateTime, and a
                        // null value fails the 'is' test. This branch therefore runs only for a
                        // non-null value.
                        if(setKindUtc && propInfo.PropertyType == typeof(DateTime?) && value is DateTime?)
                        {
                            DateTime? v = (DateTime?)value;
                            v = v.SetKindUtc();
                            propInfo.SetValue(target, v);
                        }
                    }
                }
                catch (ArgumentException argEx)
                {
                    if (!string.IsNullOrEmpty(argEx.Message))
                    {
                    }
                }
                catch (Exception exception)
                {
                    if (!string.IsNullOrEmpty(exception.Message))
                    {
                        // An exception other than ArgumentException ends the loop and leaves the
                        // earlier properties already updated.
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Update properties of two given instances of type T.
    /// </summary>
    /// <param name="target">Target instance.</param>
    /// <param name="source">Source instance.</param>
    /// <typeparam name="T">Type used for update.</typeparam>
    public static void UpdateTargetFromSource<T>(T target, T source)
    {
        // Source and target share the type T, so every property is found on both. Only read-only
        // properties (ArgumentException, skipped) and throwing accessors (loop stops) can fail.
        Type srcType = typeof(T);
        Type objType = typeof(T);

        PropertyInfo? propInfo = null;
        foreach (PropertyInfo sourcePropertyInfo in srcType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
        {
            try
            {
                propInfo = objType.GetProperty(sourcePropertyInfo.Name, BindingFlags.Instance | BindingFlags.Public);
                if (propInfo != null)
                {
                    // This is a shallow copy: reference-typed properties end up pointing at the
                    // same instances as the source.
                    propInfo.SetValue(target, sourcePropertyInfo.GetValue(source));
                }
            }
            catch (ArgumentException argEx)
            {
                if (!string.IsNullOrEmpty(argEx.Message))
                {
                }
            }
            catch (Exception exception)
            {
                if (!string.IsNullOrEmpty(exception.Message))
                {
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Update properties of two given instances of type T.
    /// </summary>
    /// <param name="target">Target instance.</param>
    /// <param name="source">Source instance.</param>
    /// <typeparam name="T">Type used for update.</typeparam>
    public static void UpdateTargetFromSourceExt<T>(T target, object source)
    {
        var srcType = source.GetType();
        var objType = typeof(T);

        PropertyInfo? propInfo = null;
        foreach (PropertyInfo sourcePropertyInfo in srcType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
        {
            try
            {
                propInfo = objType.GetProperty(sourcePropertyInfo.Name, BindingFlags.Instance | BindingFlags.Public);
                if (propInfo != null)
                {
                    propInfo.SetValue(target, sourcePropertyInfo.GetValue(source));
                }
            }
            catch (ArgumentException argEx)
            {
                if (!string.IsNullOrEmpty(argEx.Message))
                {
                }
            }
            catch (Exception exception)
            {
                if (!string.IsNullOrEmpty(exception.Message))
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Update selected properties of type T from an given instance of type T.
    /// </summary>
    /// <param name="target">Target instance.</param>
    /// <param name="source">Source instance.</param>
    /// <param name="selectedPropInfoNames">Selected properties to update.</param>
    /// <typeparam name="T">Type used for update.</typeparam>
    public static void UpdateTargetFromSourceWithProperties<T>(T target, T source, IList<string> selectedPropInfoNames)
    {
        // Runtime types are used here, unlike the T-based methods. Names in selectedPropInfoNames
        // that match no source property are ignored.
        var srcType = source.GetType();
        var objType = target.GetType();
        var selectedPropInfos = srcType.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(propInfo =>
            selectedPropInfoNames.Contains(propInfo.Name));

        DoUpdateTargetFromSource(target, source, objTypeTarget: objType, selectedPropInfos);
    }

    
    /// <summary>
    /// Create a data transfer object of type T and copy all corresponding public properties of an instances of type TDto into the newly created data transfer object.
    /// </summary>
    /// <param name="source">Instance to read the source properties from.</param>
    /// <typeparam name="T">Data transfer type to create and copy properties to.</typeparam>
    /// <returns></returns>
    public static T ToDataTransferObject<T>(object source, bool setKindUtc = false)
    {
        T copy = (T)Activator.CreateInstance(typeof(T))!;
        var srcType = source.GetType();
        var objType = copy!.GetType();

        PropertyInfo? propInfo = null;
        foreach (PropertyInfo sourcePropertyInfo in srcType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
        {
            try
            {
                propInfo = objType.GetProperty(sourcePropertyInfo.Name, BindingFlags.Instance | BindingFlags.Public);
                if (propInfo != null)
                {
                    var value = sourcePropertyInfo.GetValue(source);
                    propInfo.SetValue(copy, setKindUtc && value is DateTime dateTime ? dateTime.SetKindUtc() : value);
                }
            }
            catch (ArgumentException argEx)
            {
                if (!string.IsNullOrEmpty(argEx.Message))
                {
                }
            }
            catch (Exception exception)
            {
                if (!string.IsNullOrEmpty(exception.Message))
                {
                    return default;
                }
            }
        }

        return copy;
    }


    /// <summary>
    ///  Determines if two object properties are equal.
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    /// <param name="propertyName"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static bool IsObjectPropertyEquals<T>(T source, T target, string propertyName)
    {
        var srcType = source.GetType();
        var objType = target.GetType();
        var srcPropInfo = srcType.GetProperty(propertyName);
        var objPropInfo = objType.GetProperty(propertyName);
        if (srcPropInfo == null || objPropInfo == null)
        {
            return false;
        }

        var srcPropValue = srcPropInfo.GetValue(source);
        var objPropValue = objPropInfo.GetValue(target);
        // Returns false when either object lacks the property. GetProperty with no binding flags
        // also finds static members and throws AmbiguousMatchException on duplicate names.
        return CompareHelper.CompareEqual(srcPropValue, objPropValue);
    }

    /// <summary>
    /// Returns default(T) when the created instance is not assignable to T. The type needs a
    /// parameterless constructor.
    /// </summary>
    public static T GetObject<T>(Type type)
    {
        var obj = Activator.CreateInstance(type);
        if (obj is T result)
        {
            return result;
        }

        return default;
    }

    public static IList<PropertyInfo> GetObjectProperties<T>(this IList<T> sources) where T : class
    {
        // Reads properties from the list's generic type argument rather than from its items, so
        // derived-type properties are not included. This only works when the runtime list type is
        // generic, such as List<T>; arrays have no generic arguments and throw here.
        return sources.GetType().GetGenericArguments()[0].GetProperties().ToList();
    }

    public static KeyValuePair<Type, object> GetPropertyTypeAndValue(this PropertyInfo propertyInfo, object source)
    {
        var val = propertyInfo.GetValue(source);
        return new KeyValuePair<Type, object>(propertyInfo.PropertyType, val);
    }

    /// <summary>
    /// Shared loop for the selected-property update. On an exception other than ArgumentException
    /// it returns, leaving the earlier properties already set.
    /// </summary>
    private static void DoUpdateTargetFromSource(object target, object source, Type objTypeTarget, IEnumerable<PropertyInfo> propInfos)
    {
        foreach (PropertyInfo sourcePropInfo in propInfos)
        {
            try
            {
                PropertyInfo? targetPropInfo = objTypeTarget.GetProperty(sourcePropInfo.Name, BindingFlags.Instance | BindingFlags.Public);
                if (targetPropInfo != null)
                {
                    targetPropInfo.SetValue(target, sourcePropInfo.GetValue(source));
                }
            }
            catch (ArgumentException argEx)
            {
                if (!string.IsNullOrEmpty(argEx.Message))
                {
                }
            }
            catch (Exception exception)
            {
                if (!string.IsNullOrEmpty(exception.Message))
                {
                    return;
                }
            }
        }
    }
}
