// The maker's kit (CalviLioKit), written for this project from its callers.
using UnityEngine;
using UnityEngine.UI;

namespace CalviLioKit {

    // A grown-up's question before the store; the answer buttons call Answer with the number they show.
    public class ParentalGate : MonoBehaviour {

        public Text titleText;
        public Text questionText;

        public int rightAnswer { get; private set; }

        private System.Action onSuccess;

        public void Show(string title, System.Action onSuccess) {
            int firstOperand = Random.Range(2, 10);
            int secondOperand = Random.Range(2, 10);
            rightAnswer = firstOperand * secondOperand;

            titleText.text = title;
            questionText.text = firstOperand + " x " + secondOperand + " = ?";
            this.onSuccess = onSuccess;

            SetCameraBlur(true);
            gameObject.SetActive(true);
        }

        // A wrong answer closes the gate without calling onSuccess.
        public void Answer(int value) {
            if (onSuccess == null) {
                return;
            }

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
            if (UIController.instance.cameraBlur != null) {
                UIController.instance.cameraBlur.enabled = isOn;
            }
        }
    }
}
