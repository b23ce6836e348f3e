using System;

namespace BelriDor.Base.Misc
{
    #region Provider attributes (read by the add-account wizard)

    /// <summary>
    /// The provider is not offered in the add-account wizard.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AddDisabledAttribute : Attribute
    {
    }

    /// <summary>
    /// The provider is shown in the wizard but cannot be chosen.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DisabledAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class NoteAttribute : Attribute
    {
        public NoteAttribute(string note)
        {
            Note = note;
        }

        public string Note { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class SignUpUrlAttribute : Attribute
    {
        public SignUpUrlAttribute(string url)
        {
            Url = url;
        }

        public string Url { get; }
    }

    /// <summary>
    /// Group the wizard lists the provider under; without it the provider goes to "Common".
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class GroupAttribute : Attribute
    {
        public GroupAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    #endregion
}
