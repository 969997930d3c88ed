/*
 * Collects ordered label-value pairs; their order becomes the row order and the fade order on
 * screen.
 */
using System.Collections.Generic;
using UnityEngine;


namespace FenneFen.Minigames {
  public class EndStageScreenFieldInputList
  {

    public List<(string, object)> fields = new List<(string, object)>();

    public void addField(string label, object value) {
      fields.Add((label, value));
    }
  }
}
