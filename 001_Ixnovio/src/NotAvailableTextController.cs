/*
 * Ranks four blocking-reason texts for a research item: missing prerequisites first, then
 * level-up, then cost, then research already running. Each setter forces its flag off (or
 * affordable) when a higher-ranked flag is set, so the setters must be called in that order for
 * the ranking to hold. Setting AlreadyResearched to true hides all four texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotAvailableTextController : MonoBehaviour
{
    [Header("Text Gameobjects")]
    public GameObject UnlockPrereqsText;
    public GameObject UpgradeGreatHallText;
    public GameObject CantAffordText;
    public GameObject AlreadyResearchingText;

    private bool _alreadyResearched;
    public bool AlreadyResearched
    {
        get { return _alreadyResearched; }
        set
        {
            _alreadyResearched = value;
            // Setting false re-shows nothing; the other setters must be called again to restore
            // texts.
            if (value == true)
            {
                UnlockPrereqsText.SetActive(false);
                UpgradeGreatHallText.SetActive(false);
                CantAffordText.SetActive(false);
                AlreadyResearchingText.SetActive(false);
            }
        }
    }

    private bool _needsPrereqs;
    public bool NeedsPrereqs
    {
        get { return _needsPrereqs; }
        set
        {
            _needsPrereqs = value;
            UnlockPrereqsText.SetActive(_needsPrereqs);
        }
    }
    private bool _needsToLevelUp;
    public bool NeedsToLevelUp
    {
        get { return _needsToLevelUp; }
        set
        {
            // A level-up text never shows alongside the prerequisites text.
            if (NeedsPrereqs) _needsToLevelUp = false;
            else _needsToLevelUp = value;
            UpgradeGreatHallText.SetActive(_needsToLevelUp);
        }
    }
    private bool _canAfford;
    public bool CanAfford
    {
        get { return _canAfford; }
        set
        {
            // Forcing true hides the can't-afford text whenever a higher-ranked reason already
            // shows.
            if (NeedsPrereqs || NeedsToLevelUp) _canAfford = true;
            else _canAfford = value;
            CantAffordText.SetActive(!_canAfford);
        }
    }
    private bool _alreadyResearching;
    public bool AlreadyResearching
    {
        get { return _alreadyResearching; }
        set
        {
            // Only shows when nothing higher-ranked blocks the item; it reads the stored flags, so
            // set the earlier ones first.
            if (NeedsPrereqs || NeedsToLevelUp || !CanAfford) _alreadyResearching = false;
            else _alreadyResearching = value;
            AlreadyResearchingText.SetActive(_alreadyResearching);
        }
    }

}
