/*
 * Checks reflection-based copying between an entity and its DTO by property name. Properties whose
 * names and types match are copied and all others are skipped. Named keys can be excluded, dates
 * can be marked as UTC, and single properties can be copied or compared.
 */
using Prireto.Common.Core.Utils;

namespace Prireto.Common.Core.Tests;

public class DtoReflectionHelperTests
{
    public class Entity
    {
        public int Id { get; set; }
        public string Name { get; set; } = "";
        public DateTime CreateDate { get; set; }
        public DateTime? ChangeDate { get; set; }
        public string? Note { get; set; }
    }

    public class EntityDto
    {
        public int Id { get; set; }
        public string Name { get; set; } = "";
        public DateTime CreateDate { get; set; }
        public DateTime? ChangeDate { get; set; }
        /// <summary>
        /// Note has a different type than in Entity, so it is not copied, and Extra has no
        /// counterpart at all.
        /// </summary>
        public long Note { get; set; }
        public string Extra { get; set; } = "extra";
    }

    [Fact]
    public void PropertiesAreCopiedByName()
    {
        var created = new DateTime(2024, 5, 1, 8, 0, 0, DateTimeKind.Local);
        var dto = new EntityDto { Id = 7, Name = "Seven", CreateDate = created, Note = 3 };

        var entity = DtoReflectionHelper.FromDataTransferObject<Entity>(dto);

        Assert.Equal(7, entity.Id);
        Assert.Equal("Seven", entity.Name);
        Assert.Equal(created, entity.CreateDate);
        Assert.Null(entity.Note);
        Assert.Equal("Seven", DtoReflectionHelper.ToDataTransferObject<EntityDto>(entity).Name);
        // Passing true marks the copied dates as UTC.
        Assert.Equal(DateTimeKind.Utc, DtoReflectionHelper.ToDataTransferObject<EntityDto>(entity, true).CreateDate.Kind);
    }

    [Fact]
    public void UpdateSkipsSelectedKeysAndCreateDateAndMarksDatesUtc()
    {
        var target = new Entity { Id = 1, Name = "Old", CreateDate = new DateTime(2020, 1, 1) };
        var source = new EntityDto { Id = 2, Name = "New", CreateDate = new DateTime(2024, 1, 1), ChangeDate = new DateTime(2024, 2, 2, 9, 0, 0) };

        DtoReflectionHelper.UpdateDataTransferObjectFromSource(target, source, ["Id"]);

        Assert.Equal(1, target.Id);
        Assert.Equal("New", target.Name);
        // With "Id" excluded, Id and CreateDate keep their old values, while ChangeDate is copied
        // and marked UTC.
        Assert.Equal(new DateTime(2020, 1, 1), target.CreateDate);
        Assert.Equal(DateTimeKind.Utc, target.ChangeDate!.Value.Kind);

        DtoReflectionHelper.UpdateDataTransferObjectFromSource(target, source);
        Assert.Equal(2, target.Id);
        // Without an exclusion list both Id and CreateDate are copied, and the date is marked UTC.
        Assert.Equal(DateTimeKind.Utc, target.CreateDate.Kind);
    }

    [Fact]
    public void SelectedPropertiesAreCopiedAndCompared()
    {
        var target = new Entity { Id = 1, Name = "Old" };
        var source = new Entity { Id = 2, Name = "New" };

        // The unknown name is ignored rather than throwing.
        DtoReflectionHelper.UpdateTargetFromSourceWithProperties(target, source, ["Name", "Unknown"]);

        Assert.Equal(1, target.Id);
        Assert.True(DtoReflectionHelper.IsObjectPropertyEquals(target, source, "Name"));
        Assert.False(DtoReflectionHelper.IsObjectPropertyEquals(target, source, "Id"));
        // Both Note values are null, so they compare equal.
        Assert.True(DtoReflectionHelper.IsObjectPropertyEquals(target, source, "Note"));
        // A name that matches no property compares unequal.
        Assert.False(DtoReflectionHelper.IsObjectPropertyEquals(target, source, "Unknown"));

        DtoReflectionHelper.UpdateTargetFromSource(target, source);
        // Copying every property brings Id across as well.
        Assert.Equal(2, target.Id);
    }
}
