using System;

namespace GuessingTheNumber.Controlers
{
    public class Controler
    {
        /// <summary>
        /// Named from the secret's side: Greater means the secret is above the guess.
        /// </summary>
        public enum GreaterLower
        {
            Greater = 1,
            Lower = 2,
            Equal = 0
        }

        public Controler()
        {
            var calc = new Random();
            // Next(999) excludes its bound, so the secret is 0 to 998.
            RandomNumber = calc.Next(999);
        }

        public int RandomNumber { get; private set; }

        public GreaterLower CheckNumber(int inputNumber)
        {
            if (inputNumber < RandomNumber)
                return GreaterLower.Greater;
            else if (inputNumber > RandomNumber)
                return GreaterLower.Lower;
            else
                return GreaterLower.Equal;
        }
    }
}
