namespace Ixnovio.Mobile.Modules.Mapping
{
    // A service that determines whether or not the map should freeze or not. 
    // Useful if user is panning the map (we don't want to update during this), 
    // or navigating the other UIs
    public interface ISlowDownService
    {
        // If true, our map will freeze and tile updates will pause
        bool ShouldSlowDown { get; }

    }
}
