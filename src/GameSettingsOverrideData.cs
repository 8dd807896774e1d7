using System;
using System.Collections.Generic;
using System.Reflection;

namespace Robo {
    /// <summary>
    /// The settings whose value differs from the default, by the name of their field in
    /// GameSettingsProperties.
    /// </summary>
    [Serializable]
    public class GameSettingsOverrideData {
        static private readonly FieldInfo[] s_Fields = typeof(GameSettingsProperties).GetFields();

        public Dictionary<String, Object> values = new Dictionary<String, Object>();

        public GameSettingsOverrideData() { }

        public GameSettingsOverrideData(GameSettingsProperties inProperties) {
            ForEach(inProperties, (name, property) => {
                if (!property.isDefault)
                    values.Add(name, property.boxedValue);
            });
        }

        /// <summary>
        /// Lays the overrides on the properties. Names that no property has are skipped.
        /// </summary>
        public void Apply(GameSettingsProperties ioProperties) {
            ForEach(ioProperties, (name, property) => {
                if (values.TryGetValue(name, out Object value))
                    property.boxedValue = value;
            });
        }

        static private void ForEach(GameSettingsProperties inProperties, Action<String, ISettingsProperty> inAction) {
            foreach (FieldInfo field in s_Fields)
                inAction(field.Name, (ISettingsProperty)field.GetValue(inProperties));
        }
    }
}
