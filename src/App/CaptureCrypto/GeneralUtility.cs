using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace App.CaptureCrypto
{
    public static class GeneralUtility
    {
        /// <summary>
        /// A new control of the same type carrying the original's designer-visible settings (not its handlers or children).
        /// </summary>
        public static T Clone<T>(T control) where T : Control
        {
            T copy = Activator.CreateInstance<T>();
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(control, new Attribute[] { BrowsableAttribute.Yes }))
            {
                if (!property.IsReadOnly && property.Name != "WindowTarget")
                {
                    property.SetValue(copy, property.GetValue(control));
                }
            }
            return copy;
        }
    }
}
