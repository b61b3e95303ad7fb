/*
 * Runs a four-puzzle letter-map spelling game. Each puzzle has a TextBlock of clue Runs whose
 * names end in the name of a letter Label on the grid. Clicking the Label that matches the first
 * unmarked Run marks that Run, appends the letter to Label_Word and, when the puzzle's count is
 * reached, starts the solved bee's spin. The spin's completion flies that bee down, and that
 * flight's completion flies the next bee in and swaps in its clue set, so _puzzleNum, _flying and
 * _flightType carry state from one handler to the next. A 40 ms timer flaps wings and starts
 * random blinks, and StartGame resets it all.
 */
namespace BuzzOff
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using Petzold.Shapes;
    using System.Windows.Threading;

    public partial class MainPage : UserControl
    {
        /// <summary>
        /// 1-based index of the current puzzle; 1 to 4 select the clue set and the bee. NextPuzzle
        /// increments it as soon as a puzzle is solved, so handlers that run later see the next
        /// number: after puzzle 1 it is 2, and Storyboard_Spin_Completed's case 2 flies Buzzy down.
        /// </summary>
        private int _puzzleNum = 1;
        /// <summary>
        /// Set by NextPuzzle after the fourth puzzle; it blocks letter clicks until StartGame
        /// clears it.
        /// </summary>
        private bool _gameOver = false;
        private MediaElement _music = new MediaElement();
        /// <summary>
        /// Each resource stream is opened once when the field is initialized and is handed to every
        /// SetSource call for its sound.
        /// </summary>
        private readonly System.Windows.Resources.StreamResourceInfo _musicFile = Application.GetResourceStream(new Uri("sounds/front-porch_02_01m28s.mp3", UriKind.Relative));
        /// <summary>
        /// Restarted whenever a bee starts flying in, including the first fly-in from StartGame.
        /// </summary>
        private MediaElement _bug1 = new MediaElement();
        private readonly System.Windows.Resources.StreamResourceInfo _bug1File = Application.GetResourceStream(new Uri("sounds/bug1.mp3", UriKind.Relative));
        /// <summary>
        /// Restarted whenever a solved bee starts flying down.
        /// </summary>
        private MediaElement _bug2 = new MediaElement();
        private readonly System.Windows.Resources.StreamResourceInfo _bug2File = Application.GetResourceStream(new Uri("sounds/bug2.mp3", UriKind.Relative));
        private MediaElement _happyKids = new MediaElement();
        private readonly System.Windows.Resources.StreamResourceInfo _happyKidsFile = Application.GetResourceStream(new Uri("sounds/happykids.mp3", UriKind.Relative));
        /// <summary>
        /// True from BeeFlight until the X animation of that flight completes. Letter clicks are
        /// ignored while it is set.
        /// </summary>
        private bool _flying = false;
        /// <summary>
        /// The resource key of the current flight. BeeFlight_Completed compares it with "FlyIn" to
        /// tell an arrival from a fly-down.
        /// </summary>
        private string _flightType = string.Empty;
        /// <summary>
        /// The flight path for the current flight, read by both DrawGeometry and FlightAnimation.
        /// </summary>
        private Geometry _selectedGeo;
        /// <summary>
        /// Both axis animations are built with the same duration, so the X animation finishing
        /// stands for the whole flight.
        /// </summary>
        private PathAnimation.DoubleAnimationUsingPath _animX;
        private PathAnimation.DoubleAnimationUsingPath _animY;
        /// <summary>
        /// Picks which of the two Honey spin storyboards Honey_Spin_Completed starts next.
        /// </summary>
        private bool _honeySpin = false;


        public MainPage()
        {
            InitializeComponent();
            // LoadSounds must run before StartGame, because StartGame restarts _bug1 and relies on
            // it already having a source and being in Canvas_Main.
            LoadSounds();
            StartGame();

            // Handles the main flapping timer
            DispatcherTimer dt = new DispatcherTimer();
            // 40 ms gives 25 ticks a second, and each tick switches every bee to its other wing
            // frame.
            dt.Interval = new TimeSpan(0, 0, 0, 0, 40);
            dt.Tick += new EventHandler(Each_Tick);
            dt.Start();
        }

        /// <summary>
        /// Adds each MediaElement to Canvas_Main and gives it its stream. Only _bug1 and the music
        /// start on their own; the others wait for an explicit Play.
        /// </summary>
        public void LoadSounds()
        {
            this.Canvas_Main.Children.Add(this._bug1);
            this._bug1.AutoPlay = true;
            this._bug1.SetSource(this._bug1File.Stream);

            this.Canvas_Main.Children.Add(this._bug2);
            this._bug2.AutoPlay = false;
            this._bug2.SetSource(this._bug2File.Stream);

            this.Canvas_Main.Children.Add(this._happyKids);
            this._happyKids.AutoPlay = false;
            this._happyKids.SetSource(this._happyKidsFile.Stream);

            this.Canvas_Main.Children.Add(this._music);
            this._music.AutoPlay = true;
            this._music.SetSource(this._musicFile.Stream);
            // Hooking MediaEnded makes the music loop through PlayMusic.
            this._music.MediaEnded += this.MediaEnded;
        }

        /// <summary>
        /// Loops the music by building a new MediaElement each time rather than replaying the old
        /// one. The new element uses the same stream and handler as before.
        /// </summary>
        public void PlayMusic()
        {
            this._music = new MediaElement();
            this.Canvas_Main.Children.Add(this._music);
            this._music.AutoPlay = true;
            this._music.SetSource(this._musicFile.Stream);
            this._music.MediaEnded += this.MediaEnded;
        }

        private void MediaEnded(object sender, RoutedEventArgs e)
        {
            this.PlayMusic();
        }


        // This occurs for all timed events.  Regularly we check for wing flaps and random eye blinks
        public void Each_Tick(object sender, EventArgs e)
        {
            // Buzzy's right wing decides the phase for all four bees, so every bee flaps in step
            // by swapping each wing and wing2 pair.
            if ((this.BuzzyRightWing.Visibility == Visibility.Visible))
            {
                this.BuzzyRightWing.Visibility = Visibility.Collapsed;
                this.BuzzyRightWing2.Visibility = Visibility.Visible;
                this.BuzzyLeftWing.Visibility = Visibility.Collapsed;
                this.BuzzyLeftWing2.Visibility = Visibility.Visible;

                this.SweetyRightWing.Visibility = Visibility.Collapsed;
                this.SweetyRightWing2.Visibility = Visibility.Visible;
                this.SweetyLeftWing.Visibility = Visibility.Collapsed;
                this.SweetyLeftWing2.Visibility = Visibility.Visible;

                this.ZingerRightWing.Visibility = Visibility.Collapsed;
                this.ZingerRightWing2.Visibility = Visibility.Visible;
                this.ZingerLeftWing.Visibility = Visibility.Collapsed;
                this.ZingerLeftWing2.Visibility = Visibility.Visible;

                this.HoneyRightWing.Visibility = Visibility.Collapsed;
                this.HoneyRightWing2.Visibility = Visibility.Visible;
                this.HoneyLeftWing.Visibility = Visibility.Collapsed;
                this.HoneyLeftWing2.Visibility = Visibility.Visible;
            }
            else
            {
                this.BuzzyRightWing.Visibility = Visibility.Visible;
                this.BuzzyRightWing2.Visibility = Visibility.Collapsed;
                this.BuzzyLeftWing.Visibility = Visibility.Visible;
                this.BuzzyLeftWing2.Visibility = Visibility.Collapsed;

                this.SweetyRightWing.Visibility = Visibility.Visible;
                this.SweetyRightWing2.Visibility = Visibility.Collapsed;
                this.SweetyLeftWing.Visibility = Visibility.Visible;
                this.SweetyLeftWing2.Visibility = Visibility.Collapsed;

                this.ZingerRightWing.Visibility = Visibility.Visible;
                this.ZingerRightWing2.Visibility = Visibility.Collapsed;
                this.ZingerLeftWing.Visibility = Visibility.Visible;
                this.ZingerLeftWing2.Visibility = Visibility.Collapsed;

                this.HoneyRightWing.Visibility = Visibility.Visible;
                this.HoneyRightWing2.Visibility = Visibility.Collapsed;
                this.HoneyLeftWing.Visibility = Visibility.Visible;
                this.HoneyLeftWing2.Visibility = Visibility.Collapsed;
            }

            // Gives a value from 0 to 9999 on each tick.
            Random rg = new Random();
            int i = rg.Next(10000);
            
            // Each blink range covers about 350 values, which is roughly 3.5% per tick. At 25
            // ticks a second that is close to one blink a second per bee. Values above 1400 start
            // no blink.
            if ((i > 0 && i <= 350))
            {
                this.Storyboard_BuzzyEyeBlink.Begin();
            }
            if ((i > 351 && i <= 700))
            {
                this.Storyboard_SweetyEyeBlink.Begin();
            }
            if ((i > 700 && i <= 1050))
            {
                this.Storyboard_ZingerEyeBlink.Begin();
            }
            if ((i > 1050 && i <= 1400))
            {
                this.Storyboard_HoneyEyeBlink.Begin();
            }
        }


        /// <summary>
        /// Counts the Runs in the current clue set that Letter_MouseLeftButtonDown has marked with
        /// #FFAAAAAA, then compares the count with a fixed total for the puzzle. Inlines that are
        /// not Runs are skipped by the type-name check.
        /// </summary>
        protected bool CheckPuzzleComplete()
        {
            int cnt = 0;
            TextBlock clueSet = null;

            switch (this._puzzleNum)
            {
                case 1:
                    clueSet = this.Puzzle1_Clues;
                    break;
                case 2:
                    clueSet = this.Puzzle2_Clues;
                    break;
                case 3:
                    clueSet = this.Puzzle3_Clues;
                    break;
                case 4:
                    clueSet = this.Puzzle4_Clues;
                    break;
            }
            foreach (Inline run in clueSet.Inlines)
            {
                // The cast needs each Run's Foreground to be a SolidColorBrush, which StartGame
                // ensures by giving every Run one.
                if (run.GetType().ToString() == "System.Windows.Documents.Run" && ((SolidColorBrush)run.Foreground).Color == this.GetColorFromHex("#FFAAAAAA"))
                {
                    cnt++;
                }
            }

            // Each total (5, 6, 6 and 9) must equal the number of clue Runs in that puzzle's
            // TextBlock, or the puzzle never completes.
            switch (this._puzzleNum)
            {
                case 1:
                if (cnt == 5)
                {
                    return true;
                }
                break;
                case 2:
                if (cnt == 6)
                {
                    return true;
                }
                break;
                case 3:
                if (cnt == 6)
                {
                    return true;
                }
                break;
                case 4:
                if (cnt == 9)
                {
                    return true;
                }
                break;
            }

            return false;
        }


        protected void NextPuzzle()
        {
            // Removes the selection border from the last letter picked, so it does not carry over
            // to the next puzzle.
            this.ClearLetterBorders();
            switch (this._puzzleNum)
            {
                case 1:
                    // For puzzles 1 to 3, the spin storyboard's completion carries the chain on in
                    // Storyboard_Spin_Completed.
                    this.Storyboard_BuzzySpin.Begin();
                    break;
                case 2:
                    this.Storyboard_SweetySpin.Begin();
                    break;
                case 3:
                    this.Storyboard_ZingerSpin.Begin();
                    break;
                case 4:
                    this._gameOver = true;
                    // Stop before Play rewinds the sound, so it restarts from the start even if it
                    // played in an earlier game.
                    this._happyKids.Stop();
                    this._happyKids.Play();
                    this.Storyboard_HoneySpin.Begin();
                    this.Instructions.Text = "Bee-u-tiful job! You spelled out each honeybee’s favorite blossom. Time for a victory waggle!";
                    this.Canvas_PlayAgainButton.Visibility = Visibility.Visible;
                    this.btnEVRAVIKGames.Visibility = Visibility.Visible;
                    break;
            }
            // Incremented after the switch, so the spin and flight handlers that complete later
            // read the next puzzle's number. After puzzle 4 it becomes 5, a value that no switch
            // handles.
            this._puzzleNum++;
        }


        private void Letter_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Get the label that raised the event.
            Label letter = (Label)sender;

            // #FFD7ABD0 is the border that marks the most recently chosen letter. Hover only
            // restyles letters without it, so the marker survives hovering.
            Color currentColor = this.GetColorFromHex("#FFD7ABD0");

            if (((SolidColorBrush)letter.BorderBrush).Color != currentColor)
            {
                // Set its color to the hover border color.
                letter.BorderBrush = new SolidColorBrush(this.GetColorFromHex("#FF39C0C0"));
            }
        }

        private void Letter_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Get the label that raised the event.
            Label letter = (Label)sender;

            Color currentColor = this.GetColorFromHex("#FFD7ABD0");

            // Clears the hover border on leave, unless the letter carries the selection marker.
            if (((SolidColorBrush)letter.BorderBrush).Color != currentColor)
            {
                // Clear its border color.
                letter.BorderBrush = new SolidColorBrush(this.GetColorFromHex("#00000000"));
            }
        }

        private void Letter_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Clicks are ignored during any flight and after the game ends.
            if (this._flying == true || this._gameOver)
            {
                return;
            }

            Label letter = (Label)sender;
            TextBlock clueSet = null;

            switch (this._puzzleNum)
            {
                case 1:
                    clueSet = this.Puzzle1_Clues;
                    break;
                case 2:
                    clueSet = this.Puzzle2_Clues;
                    break;
                case 3:
                    clueSet = this.Puzzle3_Clues;
                    break;
                case 4:
                    clueSet = this.Puzzle4_Clues;
                    break;
            }
            // Only the first Run not yet marked is examined, because of the break at the end of
            // the branch. Letters must therefore be clicked in the clues' order.
            foreach (Inline run in clueSet.Inlines)
            {
                if (run.GetType().ToString() == "System.Windows.Documents.Run" && ((SolidColorBrush)run.Foreground).Color != this.GetColorFromHex("#FFAAAAAA"))
                {
                    // Each Run name must be at least four characters long and end in a letter
                    // Label's name. For example, a Run ending in "R2C3" matches the Label named
                    // R2C3.
                    string coords = run.Name.Substring(run.Name.Length - 4, 4);

                    if ((letter.Name == coords))
                    {
                        // Borders are cleared before the new marker is set, so only the latest
                        // correct letter keeps the #FFD7ABD0 border.
                        this.ClearLetterBorders();

                        // Run is the next letter.
                        this.Label_Word.Content = this.Label_Word.Content + letter.Content.ToString();
                        // Marking the Run with #FFAAAAAA is what CheckPuzzleComplete counts, and
                        // it also moves the search on to the next Run.
                        run.Foreground = new SolidColorBrush(this.GetColorFromHex("#FFAAAAAA"));
                        letter.BorderBrush = new SolidColorBrush(this.GetColorFromHex("#FFD7ABD0"));

                        // Completion is checked after every correct pick.
                        if (this.CheckPuzzleComplete())
                        {
                            this.NextPuzzle();
                        }
                    }
                    else
                    {
                        // This denotes an incorrect letter

                        // Get the letter's foreground brush.
                        Brush letterBrush = letter.Foreground;

                        // A wrong pick flashes the clicked letter's own Foreground brush toward
                        // #FFFF0000 and back. With AutoReverse the flash lasts 0.2 s in all.
                        Storyboard storyboard = new Storyboard();
                        ColorAnimation animation = new ColorAnimation();

                        // Set the animation's From Color to green
                        animation.From = this.GetColorFromHex("#FF5BBF8C");
                        animation.To = this.GetColorFromHex("#FFFF0000");

                        // Set the Duration to 0.1 seconds.
                        animation.Duration = TimeSpan.FromSeconds(.1);
                        animation.AutoReverse = true;

                        // Set the storyboard's Target to the foreground brush.
                        Storyboard.SetTarget(animation, letterBrush);

                        // Set the storyboard's Target Property to
                        // the brush's Color property.
                        Storyboard.SetTargetProperty(animation, new PropertyPath("Color"));

                        // Add the ColorAnimation to the storyboard's Children.
                        storyboard.Children.Add(animation);

                        storyboard.Begin();
                    }
                    // Stops after the first unmarked Run, whether the click matched it or not.
                    break;
                }
            }
        }

        /// <summary>
        /// Walks the 4 by 5 grid, R1C1 through R4C5, which is 20 Labels found by name in
        /// Canvas_Game. Every one of those names must resolve to a Label.
        /// </summary>
        protected void ClearLetterBorders()
        {
            for (int i = 1; i < 5; i++)
            {
                for (int j = 1; j < 6; j++)
                {
                    string letterName = "R" + i + "C" + j;
                    Label letter = (Label)this.Canvas_Game.FindName(letterName);
                    letter.BorderBrush = new SolidColorBrush(Colors.Transparent);
                }
            }
        }

        private void BeeFlight_Completed(object sender, EventArgs e)
        {
            // Re-enables letter clicks. A BeeFlight started below sets the flag again, so clicks
            // stay blocked until the next bee has arrived.
            this._flying = false;
            if (this._flightType == "FlyIn")
            {
                // An arrival for puzzles 2 to 4 also swaps the clue sets and clears Label_Word.
                // The solved word therefore stays visible through the spin and the fly-down.
                switch (this._puzzleNum)
                {
                    case 1:
                        this.Storyboard_BuzzyHover.Begin();
                        break;
                    case 2:
                        this.Storyboard_SweetyHover.Begin();
                        this.Label_Word.Content = string.Empty;
                        this.Puzzle1_Clues.Visibility = Visibility.Collapsed;
                        this.Puzzle2_Clues.Visibility = Visibility.Visible;
                        this.Instructions.Text = "Hooray, you solved Buzzy’s puzzle. Now let's see if you can figure out Sweety’s puzzle!";
                        break;
                    case 3:
                        this.Storyboard_ZingerHover.Begin();
                        this.Label_Word.Content = string.Empty;
                        this.Puzzle2_Clues.Visibility = Visibility.Collapsed;
                        this.Puzzle3_Clues.Visibility = Visibility.Visible;
                        this.Instructions.Text = "Great job, you solved Sweety’s puzzle. Now let's see if you can figure out Zinger’s puzzle!";
                        break;
                    case 4:
                        this.Storyboard_HoneyHover.Begin();
                        this.Label_Word.Content = string.Empty;
                        this.Puzzle3_Clues.Visibility = Visibility.Collapsed;
                        this.Puzzle4_Clues.Visibility = Visibility.Visible;
                        this.Instructions.Text = "Way to go, you solved Zinger’s puzzle. Now let's see if you can figure out Honey’s puzzle!";
                        break;
                }
            }
            else
            {
                // A fly-down has finished. _puzzleNum already names the next puzzle, so case 2
                // parks Buzzy at the bottom and flies Sweety in.
                switch (this._puzzleNum)
                {
                    case 2:
                        this.Storyboard_BuzzyHoverBottom.Begin();
                        this.BeeFlight("FlyIn", this.Sweety, 2, 6);
                        this.StoryBoard_SweetyScaleUp.Begin();
                        this._bug1.Stop();
                        this._bug1.Play();
                        break;
                    case 3:
                        this.Storyboard_SweetyHoverBottom.Begin();
                        this.BeeFlight("FlyIn", this.Zinger, 2, 6);
                        this.StoryBoard_ZingerScaleUp.Begin();
                        this._bug1.Stop();
                        this._bug1.Play();
                        break;
                    case 4:
                        this.Storyboard_ZingerHoverBottom.Begin();
                        this.BeeFlight("FlyIn", this.Honey, 2, 6);
                        this.StoryBoard_HoneyScaleUp.Begin();
                        this._bug1.Stop();
                        this._bug1.Play();
                        break;
                }
            }
        }

        /// <summary>
        /// Uses the already advanced _puzzleNum, so 2 means Buzzy has just spun. Fly-downs last 2 s
        /// with tolerance 1, while fly-ins use tolerance 6.
        /// </summary>
        private void Storyboard_Spin_Completed(object sender, EventArgs e)
        {
            switch (this._puzzleNum)
            {
                case 2:
                    this.BeeFlight("BuzzyFlyDown", this.Buzzy, 2, 1);
                    this._bug2.Stop();
                    this._bug2.Play();
                    break;
                case 3:
                    this.BeeFlight("SweetyFlyDown", this.Sweety, 2, 1);
                    this._bug2.Stop();
                    this._bug2.Play();
                    break;
                case 4:
                    this.BeeFlight("ZingerFlyDown", this.Zinger, 2, 1);
                    this._bug2.Stop();
                    this._bug2.Play();
                    break;
            }
        }

        private void Honey_Spin_Completed(object sender, EventArgs e)
        {
            // Alternates the two Honey spins. After the first HoneySpin, HoneySpin2 runs and the
            // flag becomes true; the next call restarts HoneySpin after 500 ms and sets the flag
            // back to false. BeginTime stays at 500 ms from then on, so later Begin calls are
            // delayed too.
            if (this._honeySpin)
            {
                this.Storyboard_HoneySpin.BeginTime = TimeSpan.FromMilliseconds(500);
                this.Storyboard_HoneySpin.Begin();
                this._honeySpin = false;
            }
            else
            {
                this.Storyboard_HoneySpin2.Begin();
                this._honeySpin = true;
            }
        }

        /// <summary>
        /// Shows the selected flight path, flattened with the given tolerance, in GeometryDrawing's
        /// Data. It does nothing until a flight has set _selectedGeo.
        /// </summary>
        private void DrawGeometry(double tolerance)
        {
            if (this._selectedGeo == null)
            {
                return;
            }


            PathGeometryHelper pgh = new PathGeometryHelper();
            this.GeometryDrawing.Data = pgh.FlattenGeometry(this._selectedGeo, tolerance);
        }

        /// <summary>
        /// The plain and hover canvases of the play-again button swap visibility, so only one shows
        /// at a time.
        /// </summary>
        private void PlayAgainButtonMouseEnter(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Canvas_PlayAgainButton.Visibility = Visibility.Collapsed;
            this.Canvas_PlayAgainButtonHover.Visibility = Visibility.Visible;
        }

        private void PlayAgainButtonMouseLeave(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Canvas_PlayAgainButton.Visibility = Visibility.Visible;
            this.Canvas_PlayAgainButtonHover.Visibility = Visibility.Collapsed;
        }

        private void btnStartOver_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.StartGame();
        }

        /// <summary>
        /// Resets the game to puzzle 1. It is called from the constructor and from the start-over
        /// button.
        /// </summary>
        protected void StartGame()
        {
            this._puzzleNum = 1;
            this._gameOver = false;
            this._bug1.Stop();
            this._bug1.Play();

            // Resets every clue Run in all four puzzles to #FF2BA675. This removes the #FFAAAAAA
            // marks that CheckPuzzleComplete counts and gives each Run the SolidColorBrush it
            // needs.
            for (int i = 1; i < 5; i++)
            {
                TextBlock clueSet = null;

                switch (i)
                {
                    case 1:
                        clueSet = this.Puzzle1_Clues;
                        break;
                    case 2:
                        clueSet = this.Puzzle2_Clues;
                        break;
                    case 3:
                        clueSet = this.Puzzle3_Clues;
                        break;
                    case 4:
                        clueSet = this.Puzzle4_Clues;
                        break;
                }
                foreach (Inline run in clueSet.Inlines)
                {
                    if (run.GetType().ToString() == "System.Windows.Documents.Run")
                    {
                        run.Foreground = new SolidColorBrush(this.GetColorFromHex("#FF2BA675"));
                    }
                }
            }

            // Puts every bee 300 units left of the canvas origin, where their fly-in flights begin
            // from.
            double offScreen = -300;
            this.Buzzy.SetValue(Canvas.LeftProperty, offScreen);
            this.Sweety.SetValue(Canvas.LeftProperty, offScreen);
            this.Zinger.SetValue(Canvas.LeftProperty, offScreen);
            this.Honey.SetValue(Canvas.LeftProperty, offScreen);
            
            // Stops the hover and spin storyboards of a previous game so they do not keep running
            // over the new one.
            this.Storyboard_HoneySpin.Stop();
            this.Storyboard_HoneySpin2.Stop();
            this.Storyboard_BuzzyHover.Stop();
            this.Storyboard_BuzzyHoverBottom.Stop();
            this.Storyboard_SweetyHover.Stop();
            this.Storyboard_SweetyHoverBottom.Stop();
            this.Storyboard_ZingerHover.Stop();
            this.Storyboard_ZingerHoverBottom.Stop();
            this.Storyboard_HoneyHover.Stop();
            this.Label_Word.Content = string.Empty;
            this.btnEVRAVIKGames.Visibility = Visibility.Collapsed;
            this.Canvas_PlayAgainButton.Visibility = Visibility.Collapsed;
            this.Canvas_PlayAgainButtonHover.Visibility = Visibility.Collapsed;

            this.Puzzle1_Clues.Visibility = Visibility.Visible;
            this.Puzzle2_Clues.Visibility = Visibility.Collapsed;
            this.Puzzle3_Clues.Visibility = Visibility.Collapsed;
            this.Puzzle4_Clues.Visibility = Visibility.Collapsed;
            this.ClearLetterBorders();
            // The simulated click fills in the first clue letter of puzzle 1. It must come before
            // BeeFlight, which sets _flying and would make the click be ignored.
            this.Letter_MouseLeftButtonDown(this.R1C1, null);

            this.Instructions.Text = "Real honeybees do a \"waggle\" dance to tell other bees where to find food. But the bees here are using a letter map. Follow the map directions next to Buzzy to spell out each bee's favorite blossom. Buzzy's answer is started for you. From A on the map, go one letter east to get P. Click the letter to select it. From there, go two letters south and click another P. Once you've finish Buzzy's flower you can try the next bee's puzzle.";
            // Bees stay hidden until BeeFlight makes each one visible as it starts flying.
            this.Buzzy.Visibility = Visibility.Collapsed;
            this.Sweety.Visibility = Visibility.Collapsed;
            this.Zinger.Visibility = Visibility.Collapsed;
            this.Honey.Visibility = Visibility.Collapsed;

            // Buzzy's 2-second fly-in ends in BeeFlight_Completed's case 1, which starts Buzzy's
            // hover.
            this.BeeFlight("FlyIn", this.Buzzy, 2, 6);
            this.StoryBoard_BuzzyScaleUp.Begin();
        }

        /// <summary>
        /// Parses "#AARRGGBB", or "#RRGGBB" with FF alpha added. Shorter strings get the FF prefix
        /// and are then right-padded with zeros. Input longer than 8 digits gives transparent
        /// black, and characters that are not hex make Convert.ToByte throw. For example, "#ABC"
        /// becomes "FFABC000", which gives A 255, R 171, G 192 and B 0.
        /// </summary>
        protected Color GetColorFromHex(string hex)
        {
            string hexColor = hex.TrimStart('#');
            if (hexColor.Length > 8)
            {
                // clear and exit function
                return Color.FromArgb(0, 0, 0, 0);
            }
            else if (hexColor.Length == 6)
            {
                hexColor = "FF" + hexColor;
            }
            else if (hexColor.Length < 6)
            {
                hexColor = "FF" + hexColor;
            }
            while (hexColor.Length < 8)
            {
                hexColor = hexColor + "0";
            }
            return new Color()
            {
                A = System.Convert.ToByte(hexColor.Substring(0, 2), 16),
                R = System.Convert.ToByte(hexColor.Substring(2, 2), 16),
                G = System.Convert.ToByte(hexColor.Substring(4, 2), 16),
                B = System.Convert.ToByte(hexColor.Substring(6, 2), 16)
            };
        }
    }
}
