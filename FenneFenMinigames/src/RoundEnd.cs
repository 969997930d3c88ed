/*
 * Round result panel: Start hides the rows flagged in disableFields and writes the row names, and
 * EnableRoundEnd fills four value texts and shows the panel. The arrays are matched by index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames {
	public class RoundEnd : MonoBehaviour
	{
    public string[] fieldNames;
    public bool[] disableFields;
    public GameObject[] fieldNamesReferences;
    public GameObject[] fieldValueReferences;

		// Start is called before the first frame update
		void Start()
		{
      DisableFields();
      SetFieldNames();
    }

    public void EnableRoundEnd(string value1, string value2, string value3, string value4)
    {
      // Exactly four value texts are written, so fieldValueReferences needs at least four entries.
      fieldValueReferences[0].GetComponent<Text>().text = value1;
      fieldValueReferences[1].GetComponent<Text>().text = value2;
      fieldValueReferences[2].GetComponent<Text>().text = value3;
      fieldValueReferences[3].GetComponent<Text>().text = value4;
      gameObject.SetActive(true);
    }

    public void DisableRoundEnd()
    {
      gameObject.SetActive(false);
    }

    private void SetFieldNames()
    {
      for (int field = 0; field < fieldNames.Length; field++)
      {
        fieldNamesReferences[field].GetComponent<Text>().text = fieldNames[field];
      }
    }

    private void DisableFields()
    {
      // A flagged index hides both its name and value objects, so those arrays must be at least as
      // long as disableFields.
      for (int field = 0; field < disableFields.Length; field++)
      {
        if (disableFields[field])
        {
          fieldNamesReferences[field].SetActive(false);
          fieldValueReferences[field].SetActive(false);
        }
      }
    }
  }
}
