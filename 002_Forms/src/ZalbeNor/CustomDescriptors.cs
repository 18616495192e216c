/*
 * Lets a property grid show values that are not real properties and swap the descriptors of real
 * ones. A CustomProperty holds category, names and value, and a CustomPropertyDescriptor wraps
 * one, reading and writing its Value directly whatever component the grid passes in.
 * PropertyOverridingTypeDescriptor answers GetProperties from its parent but puts a registered
 * descriptor in place of any with the same Name. TypeDescriptorOverridingProvider returns that one
 * descriptor for every type and instance it is asked about.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ZalbeNor
{
    /// <summary>
    /// Property added at run time to a property grid object (see OffsetsEdit)
    /// </summary>
    public class CustomProperty
    {
        public string Category;
        public string Name;
        public string DisplayName;
        public object Value;

        /// <summary>
        /// Only a double can be passed here, so PropertyType starts out as double; Value must stay
        /// non-null, or PropertyType throws.
        /// </summary>
        public CustomProperty(string category, string name, string displayName, double value)
        {
            Category = category;
            Name = name;
            DisplayName = displayName;
            Value = value;
        }
    }

    /// <summary>
    /// Descriptor of a CustomProperty: its Name is the property's name, its value the property's value
    /// </summary>
    public class CustomPropertyDescriptor : PropertyDescriptor
    {
        private readonly CustomProperty property;

        /// <summary>
        /// The descriptor keeps this same CustomProperty object, so an edit made through SetValue
        /// is seen by whoever holds it; Name becomes the descriptor's name.
        /// </summary>
        public CustomPropertyDescriptor(ref CustomProperty property, Attribute[] attrs) : base(property.Name, attrs)
        {
            this.property = property;
        }

        public override string Category { get { return property.Category; } }
        public override string DisplayName { get { return property.DisplayName; } }
        public override Type ComponentType { get { return typeof(CustomProperty); } }
        public override Type PropertyType { get { return property.Value.GetType(); } }
        public override bool IsReadOnly { get { return false; } }

        public override object GetValue(object component)
        {
            return property.Value;
        }

        /// <summary>
        /// Stores the value as given, so PropertyType follows its type, and then raises
        /// ValueChanged for handlers added through AddValueChanged.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            property.Value = value;
            OnValueChanged(component, EventArgs.Empty);
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override void ResetValue(object component)
        {
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
    }

    /// <summary>
    /// Type descriptor that hands out replaced property descriptors (other attributes) in place of the parent's
    /// </summary>
    public class PropertyOverridingTypeDescriptor : CustomTypeDescriptor
    {
        private readonly Dictionary<string, PropertyDescriptor> overrides = new Dictionary<string, PropertyDescriptor>();

        public PropertyOverridingTypeDescriptor(ICustomTypeDescriptor parent) : base(parent)
        {
        }

        public void OverrideProperty(PropertyDescriptor pd)
        {
            // A later descriptor with the same name replaces the earlier one, and the change shows
            // on the next GetProperties call.
            overrides[pd.Name] = pd;
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            return Override(base.GetProperties());
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return Override(base.GetProperties(attributes));
        }

        private PropertyDescriptorCollection Override(PropertyDescriptorCollection pdc)
        {
            List<PropertyDescriptor> list = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor pd in pdc)
            {
                // Order and count follow the parent's collection, so an override whose name the
                // parent lacks is never added.
                list.Add(overrides.TryGetValue(pd.Name, out PropertyDescriptor over) ? over : pd);
            }
            return new PropertyDescriptorCollection(list.ToArray());
        }
    }

    /// <summary>
    /// Provider that gives one object its overriding type descriptor (TypeDescriptor.AddProvider)
    /// </summary>
    public class TypeDescriptorOverridingProvider : TypeDescriptionProvider
    {
        private readonly ICustomTypeDescriptor descriptor;

        public TypeDescriptorOverridingProvider(ICustomTypeDescriptor descriptor)
        {
            this.descriptor = descriptor;
        }

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            return descriptor;
        }
    }
}
