// Stand-in for Odin Inspector (Sirenix), an editor plug-in: its attributes only carry data; the editor's inspector reads them.
using System;

namespace Sirenix.OdinInspector {
    public enum InfoMessageType { None, Info, Warning, Error }

    internal static class Odin {
        internal const AttributeTargets Targets = AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Property;
    }

    /// <summary>
    /// This stub gives Button only a constructor with no arguments, unlike Odin, whose
    /// ButtonAttribute also takes a label or a button size.
    /// </summary>
    [AttributeUsage(Odin.Targets)]
    public class ButtonAttribute : Attribute { }

    [AttributeUsage(Odin.Targets)]
    public class ShowIfAttribute : Attribute {
        public string Condition;
        public bool Animate;

        public ShowIfAttribute(string condition, bool animate = true) { Condition = condition; Animate = animate; }
    }

    [AttributeUsage(Odin.Targets)]
    public class FoldoutGroupAttribute : Attribute {
        public string GroupName;
        public bool Expanded { get; set; }

        public FoldoutGroupAttribute(string groupName) { GroupName = groupName; }
    }

    [AttributeUsage(Odin.Targets)]
    public class ValidateInputAttribute : Attribute {
        public string Condition;
        public string DefaultMessage;
        public InfoMessageType InfoMessageType { get; set; }

        public ValidateInputAttribute(string condition, string defaultMessage = null, InfoMessageType messageType = InfoMessageType.Error) {
            Condition = condition; DefaultMessage = defaultMessage; InfoMessageType = messageType;
        }
    }

    [AttributeUsage(Odin.Targets)]
    public class PropertyOrderAttribute : Attribute {
        public float Order;

        public PropertyOrderAttribute(float order) { Order = order; }
    }
}

namespace Sirenix.Utilities { }
