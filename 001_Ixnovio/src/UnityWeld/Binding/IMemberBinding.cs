/*
 * Binding lifecycle calls: Init, Connect and Disconnect, all parameterless.
 */
namespace UnityWeld.Binding
{
    public interface IMemberBinding
    {
        void Connect();

        void Disconnect();

        void Init();
    }
}
