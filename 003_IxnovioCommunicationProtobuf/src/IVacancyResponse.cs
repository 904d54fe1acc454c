/*
 * Declares a single MaxVacantAllowed count; because it is unsigned, it can never be negative.
 */
namespace Ixnovio.Communication.Protobuf
{
    #region

    using global::System.Collections.Generic;
    using global::ProtoBuf;

    #endregion

    [ProtoContract]
    public interface IVacancyResponse
    {
        uint MaxVacantAllowed { get; set; }
    }
}
