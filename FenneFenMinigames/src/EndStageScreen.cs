/*
 * Shows an end-of-stage summary. Show builds one row per input pair, then fades the rows in one
 * after another: each row's fade-complete callback starts the next row's fade. A button press
 * during the fade-in jumps straight to the hidden state. A press once the screen is fully shown
 * fades the rows out in the same chained order. Hiding disables the canvas, calls the hide
 * callback and destroys the rows.
 */
using FenneFen.Minigames.RocketRescue;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenneFen.Minigames {
    public class EndStageScreen : MonoBehaviour
    {
      public enum EnumScreenState {
        Showing,
        Shown,
        Hiding,
        Hidden
      }

      [Header("ChildPrefab")]
      public GameObject fieldPrefab;

      private Canvas canvas;
      private EnumScreenState state;
      private RectTransform fieldContainer;

      private List<EndStageScreenField> fieldObjs = new List<EndStageScreenField>();
      private System.Action onHideComplete;
      private System.Action onQuit;
      /// <summary>
      /// Rows stack downward from this y offset; with a row height of 30 they land at -100, -150,
      /// -200 and so on.
      /// </summary>
      private int entryPosY = -100;
      private int entrySpacingY = 20;


      void Start()
      {
        canvas = GetComponent<Canvas>();
        state = EnumScreenState.Hidden;
        fieldContainer = transform.Find("FieldContainer") as RectTransform;
      }


      public void Show(EndStageScreenFieldInputList fields, System.Action onHideComplete, System.Action onQuit)
      {
        
        // The fade chain below starts at fieldObjs[0], so an empty list must stop here.
        if (fields.fields.Count == 0)
          return;

        // Rows left from an earlier call are destroyed first, so positions restart at entryPosY.
        if (fieldObjs.Count > 0){
          clear();
        }

        this.onHideComplete = onHideComplete;
        this.onQuit = onQuit;

        canvas.enabled = true;
        state = EnumScreenState.Showing;
        parseInput(fields);
        for (int i = 0; i < fieldObjs.Count; i++)
        {
          if (i == fieldObjs.Count - 1) {
            fieldObjs[i].onFadeComplete = () => {
              onShown();
            };
            break;
          }else{
            // Copied into a local so each lambda keeps its own next index instead of the shared
            // loop variable.
            int nextIdx = i+1;
            fieldObjs[i].onFadeComplete = () => {
              fieldObjs[nextIdx].fadeIn();
            };
          }
        }

        fieldObjs[0].fadeIn();
      }

      public void onButtonPressed() {
        switch (state) {
          case EnumScreenState.Showing: 
            // Pressing during the fade-in skips the rest of the animation and ends at once.
            onHidden();
            break;
          case EnumScreenState.Shown: 
            hide();
            break;
          default: break;
        }
      }

      public void quitMinigame() {
        onQuit?.Invoke();
      }

      private void parseInput(EndStageScreenFieldInputList fields) {
        foreach ((string, object) item in fields.fields) {
          EndStageScreenField entry = Instantiate(fieldPrefab, fieldContainer).GetComponent<EndStageScreenField>();
          entry.setLabelAndValue(item.Item1, item.Item2);
          Vector3 pos = entry.transform.localPosition;
          pos.y = entryPosY - fieldObjs.Count * (entrySpacingY + entry.bounds().height);
          entry.transform.localPosition = pos;
          fieldObjs.Add(entry);
        }
      }

      private void onShown() {
        state = EnumScreenState.Shown;
      }


      private void hide() {
        // State becomes Hidden before the fade starts, so further presses fall to the default case
        // and are ignored during the fade-out.
        state = EnumScreenState.Hidden;
        for (int i = 0; i < fieldObjs.Count; i++)
        {
          if (i == fieldObjs.Count - 1) {
            fieldObjs[i].onFadeComplete = () => {
              onHidden();
            };
            break;
          }else{
            int nextIdx = i+1;
            fieldObjs[i].onFadeComplete = () => {
              fieldObjs[nextIdx].fadeOut();
            };
          }
        }
        fieldObjs[0].fadeOut();
      }


      private void onHidden() {
        state = EnumScreenState.Hidden;
        canvas.enabled = false;
        onHideComplete?.Invoke();
        clear();
      }

      private void clear() {
        foreach (EndStageScreenField child in fieldObjs) {
          Destroy(child.gameObject);
        }
        fieldObjs.Clear();
        // onQuit is kept, so quitMinigame still works after a hide.
        onHideComplete = null;
      }
    }
}
