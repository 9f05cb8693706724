// The maker's kit (CalviLioKit), written for this project from its callers.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CalviLioKit {

    // A grown-up's question before the store; the answer buttons call Answer with the number they show.
    public class ParentalGate : MonoBehaviour {

        public Text titleText;
        public Text questionText;
        public Button[] answerButtons;

        public int rightAnswer { get; private set; }

        private System.Action onSuccess;

        /// <summary>
        /// Each listener reads its label when clicked, not now, so the numbers Show writes later
        /// are what Answer receives.
        /// </summary>
        private void Awake() {
            foreach (Button button in answerButtons) {
                Text answerText = button.GetComponentInChildren<Text>();
                button.onClick.AddListener(() => Answer(int.Parse(answerText.text)));
            }
        }

        public void Show(string title, System.Action onSuccess) {
            // Integer Random.Range excludes its maximum, so both operands are 2 to 9 and the
            // product is 4 to 81; 7 and 8 give 56.
            int firstOperand = Random.Range(2, 10);
            int secondOperand = Random.Range(2, 10);
            rightAnswer = firstOperand * secondOperand;

            titleText.text = title;
            questionText.text = firstOperand + " x " + secondOperand + " = ?";

            // The right product at a random place among wrong ones
            List<int> answers = new List<int> { rightAnswer };
            // Since answers are distinct values from 4 to 81, more than 78 buttons could never be
            // filled; with one button only the right answer is shown.
            while (answers.Count < answerButtons.Length) {
                // Wrong answers are drawn from the same 4 to 81 range as the products.
                int wrongAnswer = Random.Range(4, 82);
                if (!answers.Contains(wrongAnswer)) {
                    answers.Insert(Random.Range(0, answers.Count + 1), wrongAnswer);
                }
            }
            for (int i = 0; i < answerButtons.Length; i++) {
                answerButtons[i].GetComponentInChildren<Text>(true).text = answers[i].ToString();
            }

            // The stored callback also marks the gate as open: Answer ignores every click while it
            // is null.
            this.onSuccess = onSuccess;

            SetCameraBlur(true);
            gameObject.SetActive(true);
        }

        // A wrong answer closes the gate without calling onSuccess.
        public void Answer(int value) {
            if (onSuccess == null) {
                return;
            }

            // The callback is taken and cleared before anything else, so a second click does
            // nothing and success runs at most once per Show.
            System.Action success = onSuccess;
            onSuccess = null;
            SetCameraBlur(false);
            gameObject.SetActive(false);

            if (value != rightAnswer) {
                GameManager.instance.soundKit.PlayClip(SceneSound.instance.ParentalGateWrongButton);
                return;
            }

            GameManager.instance.soundKit.PlayClip(SceneSound.instance.ParentalGateRightButton);
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.ParentalGateSuccess);
            success();
        }

        private void SetCameraBlur(bool isOn) {
            // Without a registered blur the gate still opens and closes, just unblurred.
            if (UIController.instance.cameraBlur != null) {
                UIController.instance.cameraBlur.enabled = isOn;
            }
        }
    }
}
