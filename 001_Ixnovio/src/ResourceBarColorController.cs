/*
 * Tints a resource bar and its gloss overlay with inspector-set colors chosen by the assigned
 * resource type.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixnovio.Communication.Protobuf;

public class ResourceBarColorController : MonoBehaviour
{
    public Color GoldGloss;
    public Color GoldBar;
    public Color WoodGloss;
    public Color WoodBar;
    public Color StoneGloss;
    public Color StoneBar;

    public Image Gloss;
    public Image Bar;

    private ItemTypeEnum _resourceType;

    public ItemTypeEnum ResourceType
    {
        get
        {
            return _resourceType;
        }
        set
        {
            _resourceType = value;
            UpdateColor();
        }
    }

    private void UpdateColor()
    {
        // Wood and Stone have their own colors, and every other item type, not only gold, falls
        // back to the gold pair. The colors change as soon as ResourceType is set.
        if (ResourceType == ItemTypeEnum.Wood)
        {
            Gloss.color = WoodGloss;
            Bar.color = WoodBar;
        }
        else if(ResourceType == ItemTypeEnum.Stone)
        {
            Gloss.color = StoneGloss;
            Bar.color = StoneBar;
        }
        else
        {
            Gloss.color = GoldGloss;
            Bar.color = GoldBar;
        }
    }
}
