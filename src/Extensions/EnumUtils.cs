using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Prireto.Common.Core.Attributes;

namespace Prireto.Common.Core.Extensions;

/// <summary>
/// Utility extensions for Enums.
/// </summary>
public static class EnumUtils
{
    /// <summary>
    /// Gets the default defined Enum value.
    /// </summary>
    /// <typeparam name="T">Type of the Enum</typeparam>
    /// <returns>Instance of the default value.</returns>
    public static T GetDefaultValue<T>() where T : struct, Enum
    {
        return (T) GetDefaultValue(typeof(T));
    }

    /// <summary>
    /// Gets the default defined value for the supplied enum type.
    /// </summary>
    /// <param name="enumType">The enum type to find the default value for.</param>
    /// <returns>Instance of the default value.</returns>
    public static object GetDefaultValue(Type enumType)
    {
        var defaultAttribute = enumType.GetCustomAttribute<DefaultValueAttribute>(false);
        if (defaultAttribute != null && defaultAttribute.Value != null)
        {
            // A DefaultValueAttribute on the enum type itself wins; its value is returned as
            // given, even if its type is not the enum.
            return defaultAttribute.Value;
        }

        // No Default Attribue, find default 0 in list or just use 0 try to default to first value.
        var zero = Activator.CreateInstance(enumType.GetEnumUnderlyingType());
        // When zero is not a defined member, the first value in GetEnumValues order is used, which
        // is sorted by underlying value. An enum with no members throws.
        if (zero != null && enumType.IsEnumDefined(zero))
        {
            return Enum.ToObject(enumType, zero);
        }

        return enumType.GetEnumValues().GetValue(0);
    }

    /// <summary>
    /// Gets a string value representing an Enum value, where there is 
    /// a DescriptionAttribute defined for the member, else the 
    /// result is the same as ToString.
    /// </summary>
    /// <param name="value">The supplied enum value</param>
    /// <returns>The string result</returns>
    public static string? ToDescriptionString(this Enum value)
    {
        if (value == null)
        {
            return null;
        }

        // A value that is not a single named member, such as combined flags or an undefined
        // number, has no matching field, so GetField returns null and the call throws.
        var attributes = (DescriptionAttribute[]) value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
        if (attributes.Length==0)
        {
            return value.ToString();
        }

        return attributes[0].Description;
    }

    /// <summary>
    /// Converts the supplied Enum to a DropdownResponse using the DescriptionAttribute for the label if provided
    /// and the IntValue for the value.
    /// </summary>
    /// <typeparam name="TEnum">The concrete type of the Enum</typeparam>
    /// <param name="category">The category for the dropdown item</param>
    /// <param name="hasNameField">Whether to use DescriptionAndNameAttribute (true) or DescriptionAttribute for the label</param>
    /// <returns>List of responses</returns>
    public static IList<DropdownResponse> ToDropdownResponses<TEnum>(string category, bool hasNameField = false) where TEnum : Enum
    {
        // Values with the same number appear once per name.
        return Enum
            .GetValues(typeof(TEnum))
            .Cast<TEnum>()
            .Select(enumValue => GetDropdownItem(enumValue, category, hasNameField)).ToList();
    }

    /// <summary>
    /// Gets the Enums for the specified Operators Key, projects out the Description and Name if supplied by the attribute to
    /// a dropdown list. 
    /// </summary>
    /// <typeparam name="TEnum">The concrete type of the Enum</typeparam>
    /// <param name="operatorKey">The Operator Key to filter the values by</param>
    /// <param name="category"></param>
    /// <param name="hasNameField">Whether to use DescriptionAndNameAttribute (true) or DescriptionAttribute for the description</param>
    /// <returns>List of DropdownRespones</returns>
    public static IList<DropdownResponse> ToOperatorDropdownResponses<TEnum>(string operatorKey, string category, bool hasNameField = false) where TEnum : Enum
    {
        return Enum
            .GetValues(typeof(TEnum))
            .Cast<TEnum>()
            .Where(enumValue => IsDropdownItemUnderOperator(enumValue, operatorKey))
            .Select(enumValue => GetDropdownItem(enumValue, category, hasNameField))
            .ToList();
    }

    /// <summary>
    /// Projects the supplied Enum to a DropdownResponse using the DescriptionAndNameAttribute for 
    /// the label and name if provided.
    /// </summary>
    /// <typeparam name="TEnum">The concrete type of the Enum</typeparam>
    /// <param name="enumValue">The supplied Enum value to project</param>
    /// <param name="category">The category for the dropdown item</param>
    /// <param name="hasNameField">Whether to use DescriptionAndNameAttribute (true) or DescriptionAttribute for the label</param>
    /// <returns>The constructed DropdownResponse</returns>
    private static DropdownResponse GetDropdownItem<TEnum>(TEnum enumValue, string category, bool hasNameField = false) where TEnum : Enum
    {
        var label = enumValue.ToString();
        // Only enums that are int-backed can be boxed and unboxed to int; any other underlying
        // type throws InvalidCastException here.
        var value = (int)(object)enumValue;
        var item = new DropdownResponse { Category = category, Value = value, Label = label };

        if (hasNameField)
        {
            var nameAndDescriptionAttribute = enumValue.GetAttribute<DescriptionAndNameAttribute>();
            if (nameAndDescriptionAttribute == null)
            {
                // Without the attribute the member name stays as the label.
                return item;
            }

            item.Label = nameAndDescriptionAttribute.Description;
            item.Name = nameAndDescriptionAttribute.Name;
        } 
        else
        {
            var descriptionAttribute = enumValue.GetAttribute<DescriptionAttribute>();
            if (descriptionAttribute == null)
            {
                return item;
            }

            item.Label = descriptionAttribute.Description;
        }

        return item;
    }

    /// <summary>
    /// Whether the Enum is available for the type of Operator based on the provided OperatorsAttribute.
    /// </summary>
    /// <typeparam name="TEnum">The concrete type of the Enum</typeparam>
    /// <param name="enumValue">The supplied Enum instance</param>
    /// <param name="operatorKey">Which Operator type to key off</param>
    /// <returns>True if present against the provided Operator, false otherwise.</returns>
    private static bool IsDropdownItemUnderOperator<TEnum>(TEnum enumValue, string operatorKey) where TEnum : Enum
    {
        var operatorsAttribute = enumValue.GetAttribute<OperatorsAttribute>();

        // Values without an OperatorsAttribute are always left out; matching ignores case.
        return operatorsAttribute != null && operatorsAttribute.Operators.Contains(operatorKey, StringComparer.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Helper method for retrieval of an Attribute from an enum.
    /// </summary>
    private static TAttribute GetAttribute<TAttribute>(this Enum enumValue) where TAttribute : Attribute
    {
        // First throws when the value has no member of that name, such as combined flags or
        // undefined numbers.
        return enumValue.GetType().GetMember(enumValue.ToString()).First().GetCustomAttribute<TAttribute>();
    }
}
