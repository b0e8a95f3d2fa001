/*
 * Coroutine helper that yields null frameCount times, waiting that many frames; zero or less ends
 * at once.
 */
using UnityEngine;
using System.Collections;

public static class RoutineUtils {
  public static IEnumerator WaitForFrames(int frameCount) {
    while (frameCount > 0) {
      frameCount--;
      yield return null;
    }
  }
}
