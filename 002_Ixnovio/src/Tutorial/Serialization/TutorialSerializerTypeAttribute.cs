using System;

namespace Ixnovio.Tutorial.Serialization
{
    /// <summary>
    /// Names a class in tutorial JSON: TutorialSerializerTypeConverter writes this id beside the
    /// object's members and picks the class by it when reading.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class TutorialSerializerTypeAttribute : Attribute
    {
        public Guid Guid { get; private set; }

        public TutorialSerializerTypeAttribute(string guid)
        {
            Guid = new Guid(guid);
        }
    }
}
