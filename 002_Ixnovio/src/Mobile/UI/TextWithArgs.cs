/*
 * Pairs a text key with the string arguments substituted into its numbered placeholders.
 */
namespace Ixnovio.Mobile.UI
{
    public class TextWithArgs
    {
        public string Key { get; }

        public string[] Args { get; }

        public TextWithArgs(string key, params string[] args)
        {
            Key = key;
            Args = args;
        }
    }
}
