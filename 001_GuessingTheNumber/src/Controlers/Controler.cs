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
            // Next excludes its upper bound, so the secret is 1 to 999: Check takes only numbers above 0.
            RandomNumber = calc.Next(1, 1000);
        }

        public int RandomNumber { get; set; }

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
