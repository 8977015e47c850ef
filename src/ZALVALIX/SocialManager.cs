/*
 * Handles the rate-the-app prompt and a local reminder notification. RequestRating pauses time and
 * shows the rating panel unless the stored flag says the user already rated. DoRating and
 * DoMenuRating set that flag and open the store page, while DoCloseRating only hides the panel and
 * resumes time. When the app is paused, any pending notifications are replaced by one scheduled
 * notificationTime minutes later; on resume they are all cancelled.
 */
using EasyMobile;
using Assets.SimpleAndroidNotifications.Enums;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using System;

namespace ZALVALIX {
    public class SocialManager : Singleton<SocialManager> {
        public class Data : Serializable<Data> {
            public bool isUserRated;
        }

        [SerializeField] private GameObject rating;

        public string notificationTitle;
        public string notificationContent;

        private DateTime lastLoggedTime;

        /// <summary>
        /// Built from the running app's identifier, so it opens this app's own store page.
        /// </summary>
        public string storeLink {
            get {
                return "https://play.google.com/store/apps/details?id=" + Application.identifier;
            }
        }

        public int notificationTime {
            get {
                // Read as minutes by OnApplicationPause: 1380 minutes is 23 hours.
                return 1380;
            }
        }

        public void RequestRating() {
            if (Data.instance.isUserRated) {
                Debug.Log("User is rated, not showing again.");
                return;
            }

            Time.timeScale = 0;
            rating.SetActive(true);
        }

        /// <summary>
        /// Opens the store page without setting the rated flag, hiding the panel or resuming time.
        /// </summary>
        public void UIRating() {
            Audio.Play(AudioList.Btn);
            Application.OpenURL(storeLink);
        }

        public void DoRating() {
            Time.timeScale = 1;
            Audio.Play(AudioList.Btn);
            rating.SetActive(false);

            Data.instance.isUserRated = true;

            Application.OpenURL(storeLink);
        }

        /// <summary>
        /// Sets the flag and opens the store but does not touch the panel or timeScale.
        /// </summary>
        public void DoMenuRating() {
            Audio.Play(AudioList.Btn);

            Data.instance.isUserRated = true;

            Application.OpenURL(storeLink);
        }

        public void DoCloseRating() {
            Time.timeScale = 1;
            Audio.Play(AudioList.Btn);
            rating.SetActive(false);
        }

        private void OnApplicationPause(bool status) {
            if (status) {
                // Cancelling first means repeated pauses leave only one notification pending.
                NotificationManager.CancelAll();
                TimeSpan toSend = TimeSpan.FromMinutes(notificationTime);
                NotificationManager.SendWithAppIcon(toSend,
                                notificationTitle,
                                notificationContent,
                                Color.black,
                                NotificationIcon.Event);
                Debug.Log("Notification start: " + toSend.ToString());
            } else {
                NotificationManager.CancelAll();
                Debug.Log("Cancel all notifications");
            }
        }
    }
}
