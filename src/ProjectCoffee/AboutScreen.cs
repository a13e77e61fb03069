/*
 * Controls the About window. Opening it disables the start screen's swipe handling and closing
 * re-enables it, its buttons open external web pages, and it switches the game language. A
 * language change is saved to PlayerPrefs, shown by tinting the three flag images, and applied by
 * reloading LanguageManager and then refreshing every MultiLanguageText in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectCoffee
{
    public class AboutScreen : SingletonMonoBehaviour<AboutScreen>
    {
        [SerializeField] private GameObject _window;
        [SerializeField] private Image _englishImage;
        [SerializeField] private Image _portugueseImage;
        [SerializeField] private Image _spanishImage;
        [SerializeField] private Color _disableColor = Color.gray;

        private void Awake()
        {
            // The language is loaded in Awake so it is available when Start reads it for the flag
            // tints.
            LanguageManager.LoadLanguage();
        }

        void Start()
        {
            _window.SetActive(false);

            UpdateLanguageSprites(LanguageManager.GetLanguage());
        }

        public void Open()
        {
            StartScreen.Instance.EnableDrag = false;
            _window.SetActive(true);
        }

        public void Back()
        {
            StartScreen.Instance.EnableDrag = true;
            _window.SetActive(false);
        }

        public void RateGame()
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.bargame");
        }

        public void ShowFacebook()
        {
            Application.OpenURL("https://www.facebook.com/examplebargame/");
        }

        public void ShowGardabex()
        {
            Application.OpenURL("http://studio.example/games");
        }

        public void ShowLegal()
        {
            // Compares against the enum name "Portuguese"; every other language gets the English
            // terms page.
            if(LanguageManager.GetLanguage() == SystemLanguage.Portuguese.ToString())
            {
                Application.OpenURL("http://studio.example/EULA/bargame/terms-pt.html");
            }
            else
            {
                Application.OpenURL("http://studio.example/EULA/bargame/terms-en.html");
            }
        }

        public void ChangeLanguage(string language)
        {
            var currentLanguage = LanguageManager.GetLanguage();

            // Choosing the current language does nothing, so no reload is triggered.
            if(language == currentLanguage)
            {
                return;
            }

            PlayerPrefs.SetString(Constants.SAVED_LANGUAGE_KEY, language);

            UpdateLanguageSprites(language);
            // The handler is attached before LoadLanguage is called, so it is in place for the
            // completion event.
            LanguageManager.OnLoadCompleted += LoadLanguageComplete;
            LanguageManager.LoadLanguage();
        }

        void LoadLanguageComplete()
        {
            // Every MultiLanguageText found in the scene re-reads its text for the newly loaded
            // language.
            MultiLanguageText[] multiLanguage = FindObjectsOfType<MultiLanguageText>();

            foreach (MultiLanguageText data in multiLanguage)
            {
                data.SetupLanguage();
            }
        }

        void UpdateLanguageSprites(string language)
        {
            // The active language's image is white and the other two use _disableColor. Any other
            // name leaves the colors as they were.
            switch(language)
            {
                case "English":
                    _englishImage.color = Color.white;
                    _portugueseImage.color = _disableColor;
                    _spanishImage.color = _disableColor;
                    break;
                case "Portuguese":
                    _englishImage.color = _disableColor;
                    _portugueseImage.color = Color.white;
                    _spanishImage.color = _disableColor;
                    break;
                case "Spanish":
                    _englishImage.color = _disableColor;
                    _portugueseImage.color = _disableColor;
                    _spanishImage.color = Color.white;
                    break;
            }
        }
    }
}
