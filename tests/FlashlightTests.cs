/*
 * Drives the flashlight app through the Phone helper and checks its screen text and output. Each
 * test builds a fresh Phone and sends it text commands with Do. Started() is the shared starting
 * point: the LED is lit and the switch is usable again. Many assertions depend on waits of set
 * lengths, so a change in the app's delays shows up here first.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Tests
{
    public class FlashlightTests
    {
        /// <summary>Started, the camera up and the 1.4 s lock after the light came on over.</summary>
        private static Phone Started()
        {
            // Two seconds is more than 0.5 + 1.4, the longest the first test shows the light and
            // its switch lock to take.
            var phone = new Phone("flashlight");
            Assert.Contains("LED: on", phone.Do("wait 2"));
            return phone;
        }

        [Fact]
        public void StartWaitsForTheCameraThenTurnsTheLightOn()
        {
            var phone = new Phone("flashlight");
            Assert.Contains("progress: Waiting for device...\nLED: off", phone.Screen);
            Assert.Contains("ToggleButton off (disabled)", phone.Screen);
            Assert.Contains("progress: Turning on...\nLED: on", phone.Do("wait 0.5"));
            // The switch is disabled while the light changes, so this tap leaves it on; the
            // following 1.4 s wait ends the lock and enables it again.
            Assert.Contains("ToggleButton on (disabled)", phone.Do("tap ToggleButton"));
            Assert.Contains("LED: on", phone.Screen);
            Assert.Contains("ToggleButton on\n", phone.Do("wait 1.4"));
            Assert.DoesNotContain("progress:", phone.Screen);
        }

        [Fact]
        public void TheSwitchTurnsTheLightOffAndOn()
        {
            var phone = Started();
            Assert.Contains("progress: Turning off...\nLED: off", phone.Do("tap ToggleButton"));
            Assert.Contains("ToggleButton off (disabled)", phone.Screen);
            Assert.Contains("progress: Turning on...\nLED: on", phone.Do("wait 1.4", "tap ShutImage"));
        }

        [Fact]
        public void TheCameraKeySwitchesTheLight()
        {
            Assert.Contains("LED: off", Started().Do("shutter"));
        }

        [Fact]
        public void TheLockScreenRebuildsTheCameraOrTurnsTheLightOff()
        {
            var phone = Started();
            // With the lock-screen option on (its default, per the settings test), locking turns
            // the light off and rebuilds the camera. The light is still off 1.4 s later and back
            // on within another 0.5 s.
            Assert.Contains("LED: off", phone.Do("lock", "wait 1.4"));
            Assert.Contains("LED: on", phone.Do("wait 0.5"));

            phone = Started();
            phone.Do("tap settings", "tap lock screen", "back");
            Assert.Contains("LED: off", phone.Do("lock"));
            Assert.Contains("ToggleButton off", phone.Screen);
        }

        [Fact]
        public void LeavingDarkensTheLightAndComingBackRelightsIt()
        {
            var phone = Started();
            Assert.Contains("LED: off", phone.Do("deactivate"));
            // Coming back starts the camera over, so the light relights on a fresh start's
            // schedule. The last two lines check this after tombstoning and after a plain return.
            Assert.Contains("progress: Waiting for device...\nLED: off", phone.Do("activate"));
            Assert.Contains("LED: off", phone.Do("wait 1.4"));
            Assert.Contains("LED: on", phone.Do("wait 0.5"));
            Assert.Contains("LED: on", phone.Do("deactivate", "tombstone", "activate", "wait 2"));
            Assert.Contains("LED: on", phone.Do("deactivate", "activate", "wait 2"));
        }

        [Fact]
        public void ClosingWipesTheStore()
        {
            var phone = Started();
            var file = Path.Combine(phone.Store, "notes.txt");
            File.WriteAllText(file, "kept?");
            phone.Session.Close();
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void SosFlashesItsPatternWithNoProgress()
        {
            var phone = Started();
            Assert.Contains("TextBlock AlwaysOn \"SOS\"", phone.Do("tap SOS"));
            Assert.Contains("LED: off", phone.Screen);
            var changes = new List<double>();
            var lit = false;
            // Samples every 0.5 s for 39 s, starting from off, and records each sample time at
            // which the LED differs from the previous sample, so a change is seen up to 0.5 s
            // late.
            for (var time = 0.5; time <= 39; time += 0.5)
            {
                var screen = phone.Do("wait 0.5");
                Assert.DoesNotContain("progress:", screen);
                if (screen.Contains("LED: on") == lit) continue;
                lit = !lit;
                changes.Add(time);
            }
            // Read in pairs, the LED is on from 1.5 to 3, 4.5 to 6 and 7.5 to 9 (1.5 s flashes),
            // then 10.5 to 14.5, 16 to 20 and 21.5 to 25.5 (4 s flashes), then three more 1.5 s
            // flashes ending at 34.5, with 1.5 s off between flashes and 4.5 s off before it
            // relights at 39.
            Assert.Equal(new[] { 1.5, 3, 4.5, 6, 7.5, 9, 10.5, 14.5, 16, 20, 21.5, 25.5, 27, 28.5, 30, 31.5, 33, 34.5, 39 }, changes);
        }

        [Fact]
        public void SosEndsAsASteadyLightUnderTheLockScreen()
        {
            var phone = Started();
            phone.Do("tap SOS", "wait 2", "lock");
            // Locking during the pattern keeps the LED on at every half-second sample over the
            // next 10 s.
            for (var i = 0; i < 20; i++) Assert.Contains("LED: on", phone.Do("wait 0.5"));
        }

        [Fact]
        public void TheCompassTurnsTheDialAndNamesTheDirection()
        {
            var phone = Started();
            // The dial turns by minus the heading, and the text below it names the heading: 30
            // gives North-east, 200 gives South, 350 gives North.
            Assert.Contains("CompassSurface rotated -30", phone.Do("compass 30"));
            Assert.Equal("North-east", phone.Session.TextOf("CompassSurfaceNoLed"));
            phone.Do("compass 200");
            Assert.Equal("South", phone.Session.TextOf("CompassSurfaceNoLed"));
            Assert.Contains("CompassSurface rotated -350", phone.Do("compass 350"));
            Assert.Equal("North", phone.Session.TextOf("CompassSurfaceNoLed"));
            // A reading taken while the settings page is open leaves the dial at -350 after
            // returning; only the next reading on the main page turns it to -90.
            Assert.Contains("CompassSurface rotated -350", phone.Do("tap settings", "compass 90", "back"));
            Assert.Contains("CompassSurface rotated -90", phone.Do("compass 90"));
        }

        [Fact]
        public void WithTheCompassOffAReadingChangesNothing()
        {
            var phone = Started();
            Assert.DoesNotContain("CompassSurface", phone.Do("tap settings", "tap compass", "back", "compass 30"));
            // With the compass option off, a reading neither turns the dial nor sets the direction
            // text.
            Assert.Equal("", phone.Session.TextOf("CompassSurfaceNoLed"));
        }

        [Fact]
        public void TheSettingsPageChangesTheMainPageAndLasts()
        {
            var phone = Started();
            var settings = phone.Do("tap settings");
            Assert.Contains("CheckBox \"lock screen\" on\n  CheckBox \"light at start\" on\n  CheckBox \"shake\" off\n"
                            + "  CheckBox \"camera key\" on\n  CheckBox \"compass\" on\n", settings);
            // Shake is off by default, so shaking leaves the lit LED on; once shake is enabled, a
            // shake after the 2 s wait switches the LED off.
            Assert.Contains("LED: on", phone.Do("back", "shake"));
            Assert.Contains("LED: off", phone.Do("tap settings", "tap shake", "back", "wait 2", "shake"));

            phone.Restart();
            Assert.Contains("CheckBox \"shake\" on", phone.Do("tap settings"));

            phone.Session.Close();
            // An unreadable settings file must not stop the next start from lighting the LED, as
            // the "light at start" default does.
            File.WriteAllText(Path.Combine(phone.Store, "__ApplicationSettings"), "unreadable");
            phone.Restart();
            Assert.Contains("LED: on", phone.Do("wait 2"));
        }

        [Fact]
        public void TheAdStripAnswersTheAdNetwork()
        {
            var phone = new Phone("flashlight");
            // The strip starts with one ad view, swaps to the other control when an ad fails,
            // swaps back on success, and is removed when closed.
            Assert.Contains("Grid Ad\n    GHAdView AdView unit YOUR_GHAD_UNIT_ID\n", phone.Screen);
            Assert.Contains("Grid Ad\n    AdControl AdControl app YOUR_ADDUPLEX_APP_ID\n", phone.Do("ad failure"));
            Assert.Contains("Grid Ad\n    GHAdView AdView unit YOUR_GHAD_UNIT_ID\n", phone.Do("ad success"));
            Assert.DoesNotContain("Grid Ad", phone.Do("ad close"));
        }

        [Fact]
        public void RateOpensTheReviewPageAndTheAnalyticsHearOfLaunchAndReturn()
        {
            var phone = new Phone("flashlight");
            phone.Do("tap rate", "deactivate", "activate");
            // Output keeps lines in write order: the launch notice, then the review page opened by
            // rate, then the activation notice; deactivating writes none.
            Assert.Equal("Umeng: onLaunching YOUR_UMENG_APP_KEY umeng_channel\nMarketplace: review page opened\n"
                         + "Umeng: onActivated YOUR_UMENG_APP_KEY umeng_channel\n", phone.Output.ToString());
        }
    }
}
