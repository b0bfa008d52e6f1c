// Stand-in for the host client that loads the control add-ins: not the host's own code, only the
// members that Briradex.DynamicRetail uses, so that the add-ins build and run without the host.
using System;

namespace Microsoft.Dynamics.Framework.UI.Extensibility
{
    /// <summary>Names the add-in under which the host finds it.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ControlAddInExportAttribute : Attribute
    {
        public ControlAddInExportAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>Marks a method, property or event that the host's page code may use.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event)]
    public sealed class ApplicationVisibleAttribute : Attribute
    {
    }

    /// <summary>
    /// One dimension of an add-in: minimum, desired and maximum in pixels; a maximum of 0 sets no
    /// upper bound.
    /// </summary>
    public class DisplaySize
    {
        public DisplaySize(int size)
            : this(size, size, size)
        {
        }

        public DisplaySize(int minimum, int desired, int maximum)
        {
            Minimum = minimum;
            Desired = desired;
            Maximum = maximum;
        }

        public int Minimum { get; private set; }

        public int Desired { get; private set; }

        public int Maximum { get; private set; }
    }

    /// <summary>The host's visual style of a field.</summary>
    public enum Style
    {
        Standard
    }

    /// <summary>An add-in that exchanges one value of type T with its field.</summary>
    public interface IValueControlAddInDefinition<T>
    {
        T Value { get; set; }

        bool HasValueChanged { get; }
    }
}
