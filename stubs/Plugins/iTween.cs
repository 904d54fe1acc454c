// Stand-in for the iTween tweening plugin (global namespace): no animation; MoveTo puts the target at the end position at once.
using System.Collections;
using UnityEngine;

public static class iTween
{
    public enum EaseType
    {
        easeInQuad
    }

    /// <summary>A Hashtable of the alternating name/value pairs.</summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (var i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        if (args["position"] is Vector3 position)
        {
            target.transform.position = position;
        }
    }
}
