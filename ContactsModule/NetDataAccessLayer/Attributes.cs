using System;

namespace TortaliaSoftware.NetDataAccessLayer.Attributes
{
    /// <summary>
    /// A list of child rows: those of the element class whose foreign key column holds this
    /// object's key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ChildObjectAttribute : Attribute
    {
        public ChildObjectAttribute(string foreignKey)
        {
            ForeignKey = foreignKey;
        }

        public string ForeignKey { get; }
    }

    /// <summary>
    /// The owning object, stored as its key in the foreign key column.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ParentObjectAttribute : Attribute
    {
        public ParentObjectAttribute(string foreignKey)
        {
            ForeignKey = foreignKey;
        }

        public string ForeignKey { get; }
    }

    /// <summary>
    /// A class that has no table of its own (Setup passes it over).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class IgnoreClassAttribute : Attribute
    {
    }
}
