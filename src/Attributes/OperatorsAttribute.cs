/*
 * Attribute for any target that stores a settable list of operator strings.
 */
using System;

namespace Prireto.Common.Core.Attributes;

[AttributeUsage(AttributeTargets.All)]
public class OperatorsAttribute(params string[] operators) : Attribute
{
    #region Public Properties

    public string[] Operators { get; set; } = operators;

    #endregion
}
