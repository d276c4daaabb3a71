/*
 * Code-behind for the about page; its constructor only loads the page's XAML markup.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using System.Windows;
using GuessingTheNumber.Helpers;

namespace GuessingTheNumber
{
    public partial class About : PhoneApplicationPage
    {
        public About()
        {
            InitializeComponent();
        }
    }
}
