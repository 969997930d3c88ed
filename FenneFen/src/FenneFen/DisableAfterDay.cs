/*
 * Hides this object once the current UTC time passes midnight of the configured Year, Month and
 * Day.
 */
using System;
using UnityEngine;

namespace FenneFen {

    public class DisableAfterDay : MonoBehaviour
    {
        public int Month;
        public int Day;
        public int Year;
        // Start is called before the first frame update
        void Start()
        {
            // Invalid fields, including the default zeros, make this constructor throw.
            DateTime expirationDate = new DateTime(Year, Month, Day);
            if ((DateTime.UtcNow - expirationDate) > TimeSpan.Zero) {
                gameObject.SetActive(false);
            }
        }
    }
}
