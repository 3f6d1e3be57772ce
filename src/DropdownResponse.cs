/*
 * Carries one dropdown option as a label, an integer value, a category and an optional name;
 * ToString joins all four as comma-separated name: value pairs.
 */
namespace Prireto.Common.Core;

public class DropdownResponse
{
    public string Label { get; set; } = string.Empty;
    public int Value { get; set; }
    public string Category { get; set; } = string.Empty;
    public string? Name { get; set; } = string.Empty;

    public override string ToString() { return $"{nameof(Label)}: {Label}, {nameof(Value)}: {Value}, {nameof(Category)}: {Category}, {nameof(Name)}: {Name}"; }
}
