/*
 * Holds the player's JWT string, along with a flag for whether one is present and the player id.
 */
namespace Ixnovio.Mobile.Bridge {
    
    public interface IJwtProvider {
        bool HasJwt { get; }
        string PlayerJwt { get; set; }

        string PlayerId { get; }
    }
}
