/*
 * Tests the number-guessing game at two levels: directly through the Number view model and
 * Controler, and as a running app through the Phone helper's screen and output. Phone.Secret()
 * reads the secret from the output that a shake writes, which lets a test win on purpose. Each
 * Phone starts on a new empty store, so no game shares state with another.
 */
using System.Linq;
using System.Windows.Media;
using GuessingTheNumber.Controlers;
using GuessingTheNumber.ViewModel;
using Xunit;

namespace Tests
{
    public class GuessingTheNumberTests
    {
        [Fact]
        public void NumberAnswersEachGuessAndRefusesCheckForZeroAndAfterAWin()
        {
            Number number;
            // Draws again until the secret lies in 2..998, so both neighbours guessed below also
            // fall in the 1..999 range the generator keeps to.
            do number = new Number(); while (number.PhoneNumber < 2 || number.PhoneNumber > 998);
            // Before any guess, Check cannot run, and sending by SMS waits for a win.
            Assert.False(number.Check.CanExecute(null));
            Assert.False(number.SendResultBySMS.CanExecute(null));

            number.InputNumber = number.PhoneNumber - 1;
            number.Check.Execute(null);
            // A guess one below the secret gets the "greater" hint in orange and counts as attempt
            // 1; a guess one above gets "lower" in purple.
            Assert.Equal(("The number is greater than " + (number.PhoneNumber - 1) + ".", Colors.Orange, 1), (number.Comment, number.Color, number.AttemptsCount));
            number.InputNumber = number.PhoneNumber + 1;
            number.Check.Execute(null);
            Assert.Equal(("The number is lower than " + (number.PhoneNumber + 1) + ".", Colors.Purple, 2), (number.Comment, number.Color, number.AttemptsCount));
            number.InputNumber = number.PhoneNumber;
            number.Check.Execute(null);
            Assert.Equal(("CONGRATULATIONS you guessed the number!!!", Colors.Green, 3), (number.Comment, number.Color, number.AttemptsCount));
            // A win turns Check off and sending by SMS on.
            Assert.False(number.Check.CanExecute(null));
            Assert.True(number.SendResultBySMS.CanExecute(null));
        }

        [Fact]
        public void TheSecretIsOneThatCanBeGuessed()
        {
            // Twenty thousand draws, each from a new Controler, must all fall in 1..999.
            Assert.All(Enumerable.Range(0, 20000).Select(_ => new Controler().RandomNumber), n => Assert.InRange(n, 1, 999));
        }

        [Fact]
        public void AGuessIsCountedAndAnswered()
        {
            var phone = new Phone("GuessingTheNumber");
            Assert.Contains("TextBlock \"I mean a number between 0 and 999, guess it!\" in White", phone.Screen);
            Assert.Contains("TextBlock \"Attempts: 0\"", phone.Screen);
            // A guess of 0 leaves Check disabled, so the tap does not count as an attempt.
            Assert.Contains("Button \"Check\" (disabled)", phone.Do("type tbNumber 0", "tap Check"));
            Assert.Contains("TextBlock \"Attempts: 0\"", phone.Screen);

            phone.Do("type tbNumber 300", "tap Check");
            // The hint's direction depends on the random secret, so either answer is accepted.
            Assert.Matches("TextBlock \"(The number is greater than 300\\.\" in Orange|The number is lower than 300\\.\" in Purple)", phone.Screen);
            Assert.Contains("TextBlock \"Attempts: 1\"", phone.Screen);
        }

        [Fact]
        public void AShakeShowsTheSecretWhichWins()
        {
            var phone = new Phone("GuessingTheNumber");
            phone.Do("shake x 3");
            // A shake given as "shake x 3" writes nothing, unlike the plain shake that Secret()
            // sends.
            Assert.Equal("", phone.Output.ToString());

            phone.Do("type tbNumber " + phone.Secret(), "tap Check");
            Assert.Contains("TextBlock \"CONGRATULATIONS you guessed the number!!!\" in Green", phone.Screen);
            Assert.Contains("Button \"Check\" (disabled)", phone.Screen);
        }

        [Fact]
        public void NewGameStartsOver()
        {
            var phone = new Phone("GuessingTheNumber");
            phone.Do("type tbNumber " + phone.Secret(), "tap Check", "tap New game");
            Assert.Contains("TextBlock \"I mean a number between 0 and 999, guess it!\" in White", phone.Screen);
            Assert.Contains("TextBox tbNumber \"0\"", phone.Screen);
            Assert.Contains("Button \"Check\" (disabled)", phone.Screen);
            Assert.Contains("TextBlock \"Attempts: 0\"", phone.Screen);
        }

        [Fact]
        public void TheResultIsSentBySmsAfterAWin()
        {
            var phone = new Phone("GuessingTheNumber");
            var secret = phone.Secret();
            Assert.Contains("Button \"Send result by SMS\" (disabled)", phone.Screen);
            // Guesses 1 first, or 2 if the secret is 1, so the first guess is surely wrong and the
            // win comes on attempt 2.
            phone.Do("type tbNumber " + (secret == "1" ? "2" : "1"), "tap Check", "type tbNumber " + secret, "tap Check", "tap Send result by SMS");
            Assert.Contains("SMS composed: Hi, I have a \"Guess the Number! 1.0\" game. I guessed the number in 2 attempts! :-)", phone.Output.ToString());
        }

        [Fact]
        public void AboutShowsNameAndVersionAndBackReturnsToTheGame()
        {
            var phone = new Phone("GuessingTheNumber");
            var game = phone.Do("type tbNumber 300", "tap Check");
            Assert.Contains("TextBlock \"Guess the Number! 1.0\"", phone.Do("tap About"));
            // Back must restore the game screen exactly as it was before About.
            Assert.Equal(game, phone.Do("back"));
        }

        [Fact]
        public void TappingTheNumberBoxSelectsItsText()
        {
            var phone = new Phone("GuessingTheNumber");
            Assert.Contains("TextBox tbNumber \"300\" selected \"300\"", phone.Do("type tbNumber 300", "tap tbNumber"));
        }

        [Fact]
        public void TheGameOutlivesTheEndOfItsProcess()
        {
            var phone = new Phone("GuessingTheNumber");
            var secret = phone.Secret();
            var game = phone.Do("type tbNumber 300", "tap Check");
            // Tombstoning and returning keeps both the screen and the secret. A new Phone, on its
            // own store, starts at zero attempts.
            Assert.Equal(game, phone.Do("deactivate", "tombstone", "activate"));
            Assert.Equal(secret, phone.Secret());
            Assert.Contains("TextBlock \"Attempts: 0\"", new Phone("GuessingTheNumber").Screen);
        }
    }
}
