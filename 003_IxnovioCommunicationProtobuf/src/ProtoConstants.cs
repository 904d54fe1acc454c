/*
 * Holds one shared string constant for code that needs to mark a tutorial as unassigned.
 */
namespace Ixnovio.Communication.Protobuf
{
    public class ProtoConstants
    {
        public const string UnassignedTutorial = "Unassigned";
    }
}
