/*
 * Attribute for any target that keeps a description through DescriptionAttribute and a separate,
 * settable name.
 */
using System;
using System.ComponentModel;

namespace Prireto.Common.Core.Attributes;

[AttributeUsage(AttributeTargets.All)]
public class DescriptionAndNameAttribute(string description, string name) : DescriptionAttribute(description)
{
    #region Public Properties

    public string Name { get; set; } = name;

    #endregion
}
