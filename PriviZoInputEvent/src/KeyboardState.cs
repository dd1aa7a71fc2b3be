using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace PriviZo.InputEvent
{
  /// <summary>
  /// Holds one frame's key sets. CompareTo is not an ordering: it returns 1 when all three lists
  /// match and 0 otherwise, so 0 means "different".
  /// </summary>
  internal class KeyboardState : IComparable
  {
    public List<KeyCode> listCurrentDealKeys = new List<KeyCode>();
    public List<KeyCode> listCurrentDownKeys = new List<KeyCode>();
    public List<KeyCode> listCurrentUpKeys = new List<KeyCode>();

    /// <summary>
    /// Copies the given lists' contents, so later changes to the caller's lists do not affect this
    /// state.
    /// </summary>
    public KeyboardState(List<KeyCode> dealKeys, List<KeyCode> downKeys, List<KeyCode> upKeys)
    {
      this.listCurrentDealKeys.AddRange(dealKeys);
      this.listCurrentDownKeys.AddRange(downKeys);
      this.listCurrentUpKeys.AddRange(upKeys);
    }

    public int CompareTo(object y)
    {
      int num = 0;
      if (y != null && y is KeyboardState)
      {
        KeyboardState state = y as KeyboardState;
        if (this.CompareKeys(this.listCurrentDealKeys, state.listCurrentDealKeys) && this.CompareKeys(this.listCurrentDownKeys, state.listCurrentDownKeys) && this.CompareKeys(this.listCurrentUpKeys, state.listCurrentUpKeys))
          num = 1;
      }
      return num;
    }

    /// <summary>
    /// Order-insensitive match: counts must be equal and every key in comparekeys must occur in
    /// keys. Duplicates are not counted, so [A, A, B] matches [A, B, B]. Two nulls match; one null
    /// never does.
    /// </summary>
    public bool CompareKeys(List<KeyCode> keys, List<KeyCode> comparekeys)
    {
      bool flag = false;
      if (keys != null && comparekeys != null)
      {
        if (keys.Count == comparekeys.Count)
        {
          bool flag1 = false;
          for (int index = 0; index < comparekeys.Count; ++index)
          {
            if (!keys.Contains(comparekeys[index]))
            {
              flag1 = true;
              break;
            }
          }
          if (!flag1)
            flag = true;
        }
      }
      else if (keys == null && comparekeys == null)
      {
        flag = true;
      }
      return flag;
    }

    public override string ToString()
    {
      StringBuilder stringBuilder = new StringBuilder();
      for (int index = 0; index < this.listCurrentDealKeys.Count; ++index)
        stringBuilder.Append(this.listCurrentDealKeys[index].ToString() + " ");
      StringBuilder stringBuilder2 = new StringBuilder();
      for (int index = 0; index < this.listCurrentDownKeys.Count; ++index)
        stringBuilder2.Append(this.listCurrentDownKeys[index].ToString() + " ");
      StringBuilder stringBuilder3 = new StringBuilder();
      for (int index = 0; index < this.listCurrentUpKeys.Count; ++index)
        stringBuilder3.Append(this.listCurrentUpKeys[index].ToString() + " ");
      // Each key is followed by a space, e.g. "keys A B  downKeys  upKeys ".
      return string.Format("keys {0} downKeys {1} upKeys {2}", (object) stringBuilder, (object) stringBuilder2, (object) stringBuilder3);
    }
  }
}
