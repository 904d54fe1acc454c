/*
 * Provides a static Request method that can be called without an instance.
 */
using UnityEngine;

public class iOSReviewRequest : MonoBehaviour {
  public static void Request() {
  }
}
