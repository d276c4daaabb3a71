/*
 * View model for one guessing game, bound to the main page. It holds the controller with the
 * secret, the last input, the attempt count, and the feedback text and color, and it exposes the
 * Check, NewGame and SendResultBySMS commands. Each check raises the count, compares the input
 * with the secret and sets the text and color from the result. The color then decides which
 * commands can run. Its public read-write properties are what the phone's State keeps between
 * deactivation and activation.
 */
using System;
using System.Windows.Media;
using System.ComponentModel;
using GuessingTheNumber.Controlers;
using Microsoft.Phone.Tasks;
using GuessingTheNumber.Helpers;

namespace GuessingTheNumber.ViewModel
{   
    public class Number : INotifyPropertyChanged
    {
        private int _attemptsCount;
        private DelegateCommand _checkCmd;
        private Controler _ctrl;
        private int _inputNumber;
        private DelegateCommand _newGameCmd;
        private DelegateCommand _sendSmsCmd;
        
        /// <summary>
        /// Color doubles as game state. Green means the secret was hit, which turns Check off and
        /// SMS sending on.
        /// </summary>
        private System.Windows.Media.Color _color = System.Windows.Media.Colors.White;
        private string _comment = "I mean a number between 0 and 999, guess it!";

        public Number()
        {
            _ctrl = new Controler();
        }

        #region Properties

        public System.Windows.Media.Color Color
        {
            get
            {
                return _color;
            }
            // Raising a SendResultBySMS change makes the binding read that property again and get
            // a new command whose CanExecute sees the new color.
            set
            {
                _color = value;
                // Update UI
                OnPropertyChanged(new PropertyChangedEventArgs("Color"));
                // Update Send sms button command
                OnPropertyChanged(new PropertyChangedEventArgs("SendResultBySMS"));
            }
        }

        public string Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                _comment = value;                
                // Update UI
                OnPropertyChanged(new PropertyChangedEventArgs("Comment"));
            }
        }

        public int AttemptsCount
        {
            get
            {
                return _attemptsCount;
            }
            // Public so the phone's State keeps it; in play only OnCheck and OnNewGame change the count.
            set
            {
                _attemptsCount = value;
                // Update UI
                OnPropertyChanged(new PropertyChangedEventArgs("AttemptsCount"));
            }
        }

        public int InputNumber
        {
            get
            {
                return _inputNumber;
            }
            // Raising a Check change likewise gives the button a fresh command, so it tests again
            // whether the input is positive.
            set
            {
                _inputNumber = value;
                // Update UI
                OnPropertyChanged(new PropertyChangedEventArgs("InputNumber"));
                // Update check command
                OnPropertyChanged(new PropertyChangedEventArgs("Check"));
            }
        }

        /// <summary>
        /// Exposes the secret; the shake handler shows it. Set when the phone's State is read back.
        /// </summary>
        public int PhoneNumber
        {
            get
            {
                return _ctrl.RandomNumber;
            }
            set
            {
                _ctrl.RandomNumber = value;
            }
        }

        #endregion        

        public DelegateCommand Check
        {
            get
            {
                // A new command is built on every read. Because of that, the property changes
                // raised in the InputNumber and Color setters are enough to refresh the button's
                // enabled state without CanExecuteChanged.
                _checkCmd = new DelegateCommand(OnCheck, OnCheckCanExecute);
                return _checkCmd;
            }
        }

        public DelegateCommand NewGame
        {
            get
            {
                // Created only once; its CanExecute is always true, so no property change needs to
                // replace it.
                if (_newGameCmd == null)
                {
                    _newGameCmd = new DelegateCommand(OnNewGame, OnNewGameCanExecute);
                }

                return _newGameCmd;
            }
        }

        public DelegateCommand SendResultBySMS
        {
            get
            {
                // Rebuilt on every read, like Check, so a Color change swaps in a command that
                // tests the current color.
                _sendSmsCmd = new DelegateCommand(OnSendSms, OnSendSMSCanExecute);
                return _sendSmsCmd;
            }
        }

        private void OnCheck(object parameters)
        {
            // The count rises before the comparison, so the winning guess is counted. For example,
            // guesses of 300, 700 and 500 for a secret of 500 give 3.
            AttemptsCount++;
            var res = _ctrl.CheckNumber(_inputNumber);
            // Greater means the secret is above the input. With a secret of 500 and an input of
            // 300, the text says greater than 300 and the color turns orange.
            switch (res)
            {
                case Controler.GreaterLower.Greater:
                    Comment = String.Format("The number is greater than {0}.", _inputNumber);
                    Color = Colors.Orange;
                    return;
                case Controler.GreaterLower.Lower:
                    Comment = String.Format("The number is lower than {0}.", _inputNumber);
                    Color = Colors.Purple;
                    return;
                case Controler.GreaterLower.Equal:
                    Comment = "CONGRATULATIONS you guessed the number!!!";
                    Color = Colors.Green;
                    return;
            }
        }

        private bool OnCheckCanExecute(object parameters)
        {
            // Zero is both the starting value and the value after a new game, so checking stays
            // off until a positive number is entered. It turns off again once the color is Green.
            return _inputNumber > 0 && Color != Colors.Green;
        }

        private void OnNewGame(object parameters)
        {
            // A new controller draws a new secret. Resetting InputNumber and Color through their
            // setters raises the Check and SendResultBySMS changes, so both buttons update.
            _ctrl = new Controler();
            AttemptsCount = 0;
            InputNumber = 0;
            Color = Colors.White;
            Comment = "I mean a number between 0 and 999, guess it!";
        }

        private bool OnNewGameCanExecute(object parameters)
        {
            return true;
        }

        private void OnSendSms(object parameters)
        {
            var appInfo = new AppInfo();
            // The attempt count here is the winning game's count, since this command can run only
            // while the color is Green.
            var message = string.Format("Hi, I have a \"{0}\" game. I guessed the number in {1} attempts! :-)", 
                appInfo.AppNameVer, _attemptsCount);

            var smsComposeTask = new SmsComposeTask() {Body = message};
            // Show opens the phone's SMS composer with the message filled in. No recipient is set,
            // so the user picks one and sends the message.
            smsComposeTask.Show();
        }

        private bool OnSendSMSCanExecute(object parameters)
        {
            return Color == Colors.Green;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            // When no handler is attached, raising a change does nothing.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, args);
            }
        }

        #endregion
    }
}
