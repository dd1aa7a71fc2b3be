/*
 * Holds a snapshot of three key-code lists (deal, down and up) and tests whether two snapshots
 * hold the same keys. The constructor copies the caller's lists into the instance's own lists.
 * CompareTo then checks all three pairs of lists with CompareKeys. It uses the result only as a
 * yes/no match signal, not for ordering. ToString writes all three groups as text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace PriviZo.InputEvent
{
  internal class KeyboardState : IComparable
  {
    public List<KeyCode> listCurrentDealKeys = new List<KeyCode>();
    public List<KeyCode> listCurrentDownKeys = new List<KeyCode>();
    public List<KeyCode> listCurrentUpKeys = new List<KeyCode>();

    /// <summary>
    /// Copies into this instance's own lists, so later changes to the caller's lists do not alter
    /// the snapshot; a null argument makes AddRange throw.
    /// </summary>
    public KeyboardState(List<KeyCode> dealKeys, List<KeyCode> downKeys, List<KeyCode> upKeys)
    {
      this.listCurrentDealKeys.AddRange(dealKeys);
      this.listCurrentDownKeys.AddRange(downKeys);
      this.listCurrentUpKeys.AddRange(upKeys);
    }

    /// <summary>
    /// Returns 1 only when y is a KeyboardState whose three lists all match by CompareKeys, and 0
    /// otherwise, including for null; it never returns a negative value.
    /// </summary>
    public int CompareTo(object y)
    {
      int result = 0;
      if (y != null && y is KeyboardState)
      {
        KeyboardState state = y as KeyboardState;
        if (this.CompareKeys(this.listCurrentDealKeys, state.listCurrentDealKeys) && this.CompareKeys(this.listCurrentDownKeys, state.listCurrentDownKeys) && this.CompareKeys(this.listCurrentUpKeys, state.listCurrentUpKeys))
          result = 1;
      }
      return result;
    }

    /// <summary>
    /// A match needs equal counts and every element of comparekeys to be found in keys; order is
    /// ignored. With duplicates the test is one-sided: keys {A,B} against comparekeys {A,A}
    /// matches, but the reverse does not.
    /// </summary>
    public bool CompareKeys(List<KeyCode> keys, List<KeyCode> comparekeys)
    {
      bool matched = false;
      if (keys != null && comparekeys != null)
      {
        if (keys.Count == comparekeys.Count)
        {
          bool missing = false;
          for (int index = 0; index < comparekeys.Count; ++index)
          {
            if (!keys.Contains(comparekeys[index]))
            {
              missing = true;
              break;
            }
          }
          if (!missing)
            matched = true;
        }
      }
      else if (keys == null && comparekeys == null)
      {
        // Two null lists count as a match; a single null list does not.
        matched = true;
      }
      return matched;
    }

    public override string ToString()
    {
      StringBuilder dealKeysText = new StringBuilder();
      for (int index = 0; index < this.listCurrentDealKeys.Count; ++index)
        dealKeysText.Append(this.listCurrentDealKeys[index].ToString() + " ");
      StringBuilder downKeysText = new StringBuilder();
      for (int index = 0; index < this.listCurrentDownKeys.Count; ++index)
        downKeysText.Append(this.listCurrentDownKeys[index].ToString() + " ");
      StringBuilder upKeysText = new StringBuilder();
      for (int index = 0; index < this.listCurrentUpKeys.Count; ++index)
        upKeysText.Append(this.listCurrentUpKeys[index].ToString() + " ");
      // Each key is followed by a space, so any non-empty group ends with a trailing space.
      return string.Format("keys {0} downKeys {1} upKeys {2}", (object) dealKeysText, (object) downKeysText, (object) upKeysText);
    }
  }
}
