/*
 * Runs a tile-matching game window. A map file sets the board shape, time limit, shuffle and hint
 * allowances and random-shuffle rate, and each playable cell gets a random image value so that
 * every value occurs an even number of times. Clicks select two cells; when GridUtil.IsConnected
 * returns a path, the line is drawn, both cells become -1, and the round is won once isAllNegative
 * holds. A 100 ms DispatcherTimer drains the time, fires free random shuffles and ends the round
 * on timeout. logicGrid, buttonGroup and button_images (value v at index v - 1) must stay in step
 * at the same [row, column].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.IO;

namespace lianliankan
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        private int m, n; // height, width
        //
        private int current_round = 1;
        /// <summary>
        /// Rounds count from 0 (maps\0.map), and winning while current_round equals max_round shows
        /// the final panel instead of a next round, so with the constructor's values rounds 0
        /// through 6 are played.
        /// </summary>
        private int max_round = 1;
        //
        private bool b_firstSelected;  // whether the 1st button is selected.
        private bool b_inGame; // jude whether the game started or not.
        private bool b_game_win; // judge whether the game is win or not. 
        private int selectedCol1, selectedRow1; // Index of 1st selected button.
        private ImageButton[,] buttonGroup; // storing all the buttons

        private lianliankanGrid logicGrid;
        private DispatcherTimer timer;
        private string[] record_image_Paths;
        /// <summary>
        /// Number of distinct tile values: loadImage resets it to the count of picture files found,
        /// and the grid initializers draw values from 1..image_number.
        /// </summary>
        private int image_number;
        /// <summary>
        /// leftTime, totalTime and timeInterval are all in milliseconds; the map gives the limit in
        /// seconds and newGameFromFile multiplies it by 1000.
        /// </summary>
        private double leftTime;
        private double totalTime;
        private double timeInterval;
        private int shuffle_count;
        private int hint_count;
        private int random_event_number = 50;
        /// <summary>
        /// Chance per timer tick of a free shuffle, chosen so that about random_event_number
        /// shuffles happen over the full time limit.
        /// </summary>
        private double random_shuffle_probability;
        private BitmapImage[] button_images;
        private string[] img_full_names;
        private string imageFolderPath;
        /// <summary>
        /// Raw cell markers from the map file: a negative entry is an empty cell, and any other
        /// entry becomes a playable cell whose value is drawn at random.
        /// </summary>
        private int[,] game_logic_map;
        /// <summary>
        /// Path of the last map loaded; Retry and the replay buttons reload it.
        /// </summary>
        private string game_map_path;


        public MainWindow()
        {
            b_inGame = false;
            image_number = 6;
            record_image_Paths = new string[] {"Chrysanthemum.jpg", 
                                                        "Hydrangeas.jpg", 
                                                        "Jellyfish.jpg",
                                                        "Lighthouse.jpg",
                                                        "Desert.jpg",
                                                        "Penguins.jpg"};
            InitializeComponent();
            timeInterval = 100;
            // The first map read is maps\0.map, a path relative to the working directory.
            current_round = 0;
            max_round = 6;
            string map_file_name = @"maps\" + current_round + ".map";
            newGameFromFile(map_file_name);
            // The timer is created after the first map loads and runs for the window's life;
            // timerTick does nothing while b_inGame is false.
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(timeInterval);
            timer.Tick += new EventHandler(timerTick);
            timer.Start();
        }

        public void timerTick(object sender, EventArgs e)
        {
            if (b_inGame)
            {
                // Set the life bar.
                LifeBar.Value = Math.Max(leftTime / totalTime, 0) * 100;
                // The bar above shows the time before this tick, e.g. totalTime 60000 and leftTime
                // 30000 give 50; the text below shows seconds clamped at 0.
                leftTime -= timeInterval;

                // Set the remaining time
                remainingTimeText.Text = "" + Math.Max(leftTime / 1000, 0);

                // Game Over
                if (leftTime < 0)
                {
                    // The round is lost once leftTime drops below zero; returning skips the random
                    // shuffle on this last tick.
                    GameOver(false);
                    return;
                }

                Random r = new Random();
                double d = r.NextDouble();
                // Free shuffle that does not use shuffle_count. Example: totalTime 60000 and
                // random_event_number 50 give 100 / 1200 ≈ 0.083 per tick, about 50 over the 600
                // ticks.
                if (d <= random_shuffle_probability)
                {
                    shuffle(false);
                }
            }
        }

        //// find all the images in folder, store the images in buttonImages
        public void loadImage(string folderPath) {
            // Only files directly in the folder with an image extension, compared
            // case-insensitively, are kept; value v shows the picture at index v - 1 in the order
            // GetFiles returns.
            DirectoryInfo imageFolder = new DirectoryInfo(folderPath);
            FileInfo[] imageFiles = imageFolder.GetFiles();

            List<string> imageResources = new List<string>();

            foreach (FileInfo imageFile in imageFiles) {
                if (imageFile.Extension.ToLower() == @".jpg" || imageFile.Extension.ToLower() == @".jpeg"
                    || imageFile.Extension.ToLower() == @".png" || imageFile.Extension.ToLower() == @".gif"
                    || imageFile.Extension.ToLower() == @".tif" || imageFile.Extension.ToLower() == @".tiff") {
                    imageResources.Add(imageFile.Name);
                }
            }

            // newGameFromFile relies on this count, because the value distribution is computed
            // after this call.
            image_number = imageResources.Count;

            button_images = new BitmapImage[image_number];

            for (int i = 0; i < image_number; i++) {
                Uri uriSource = new Uri(folderPath + @"\" + imageResources[i], UriKind.RelativeOrAbsolute);
                button_images[i] = new BitmapImage();
                button_images[i].BeginInit();
                // OnLoad decodes the image at EndInit and keeps it in memory.
                button_images[i].CacheOption = BitmapCacheOption.OnLoad;
                button_images[i].UriSource = uriSource;
                button_images[i].EndInit();
            }
        }

        /// <summary>
        /// Loads a map file and rebuilds the board. Expected lines: rows and columns separated by
        /// spaces or tabs, the image folder path, the time limit in seconds, the shuffle count, the
        /// hint count, the number of random shuffles, then one line per row with a number for each
        /// column.
        /// </summary>
        public void newGameFromFile(string filePath) {
            game_map_path = filePath;
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(filePath);
                // get map size
                string line = sr.ReadLine();
                char[] delimiters = new char[] { ' ', '\t' };
                string[] tokens = line.Split(delimiters);
                // m is the row count (first value) and n the column count.
                m = int.Parse(tokens[0]);
                n = int.Parse(tokens[1]);
                imageFolderPath = sr.ReadLine();

                line = sr.ReadLine();
                totalTime = double.Parse(line);
                totalTime *= 1000;

                line = sr.ReadLine();
                shuffle_count = int.Parse(line);

                line = sr.ReadLine();
                hint_count = int.Parse(line);

                line = sr.ReadLine();
                random_event_number = int.Parse(line);

                game_logic_map = new int[m, n];
                // get logical data
                for (int i = 0; i < m; i++) {
                    line = sr.ReadLine();
                    tokens = line.Split(delimiters);
                    // k walks the tokens apart from j because consecutive spaces or tabs yield
                    // empty tokens, which are skipped; e.g. 1, two spaces, -1 splits into three
                    // tokens with an empty one in the middle.
                    int k = 0;
                    for (int j = 0; j < n; j++) {
                        // remove white spaces.
                        while(tokens[k].Length == 0) {
                            k++;
                        }
                        game_logic_map[i, j] = int.Parse(tokens[k]);
                        k++;
                    }
                }
                sr.Close();
            }
            catch (Exception e)
            {
                // Leave the current board out of play: m and n may already hold the new sizes.
                if (sr != null) sr.Close();
                b_inGame = false;
                MessageBox.Show(e.Message);
                return;
            }

            // Everything below runs only after the whole file parsed.
            shuffleTextCount.Text = "" + shuffle_count;
            hintTextCount.Text = "" + hint_count;

            b_inGame = true;
            leftTime = totalTime;
            // the time to do random event
            random_shuffle_probability = timeInterval / (totalTime / random_event_number);
            // Moving finishTrans and throughTrans to 10000 puts what they translate out of view;
            // GameOver sets one back to 0 to show the result.
            finishTrans.X = 10000;
            finishTrans.Y = 10000;

            throughTrans.X = 10000;
            throughTrans.Y = 10000;

            // loadImage must run before the value distribution because it sets image_number.
            loadImage(imageFolderPath);
            imagesGrid.Children.Clear();
            imagesGrid.RowDefinitions.Clear();
            imagesGrid.ColumnDefinitions.Clear();
            b_firstSelected = false;
            // A fresh grid starts all -1, so only cells with a non-negative map entry get values.
            logicGrid = new lianliankanGrid(m, n);

            for (int i = 0; i < m; i++) {
                imagesGrid.RowDefinitions.Add(new RowDefinition());
            }
            for (int i = 0; i < n; i++) {
                imagesGrid.ColumnDefinitions.Add(new ColumnDefinition());
            }


            /// Initialize the logic map
            initialize_logic_grids_from_map(game_logic_map);

            // A button exists for every cell so buttonGroup can be indexed anywhere, but only
            // cells holding a value of 1 or more are added to imagesGrid.
            buttonGroup = new ImageButton[m, n];
            for (int i = 0; i < m; i++) {
                for (int j = 0; j < n; j++) {
                    buttonGroup[i, j] = new ImageButton();
                    if (logicGrid.values[i, j] > 0) {
                        imagesGrid.Children.Add(buttonGroup[i, j]);
                        Grid.SetRow(buttonGroup[i, j], i);
                        Grid.SetColumn(buttonGroup[i, j], j);
                        int value = logicGrid.values[i, j];
                        // Tile value v shows button_images[v - 1].
                        buttonGroup[i, j].setImage(button_images[value - 1]);
                        buttonGroup[i, j].Appear();
                        Panel.SetZIndex(buttonGroup[i, j], 20);
                    }
                }
            }

            roundText.Text = "" + current_round;
        }


        /// <summary>
        /// Builds a random board of rowCount by columnCount tiles with fixed settings: 30 seconds,
        /// 3 shuffles, 3 hints and 10 random shuffles. The grid gets one extra row and column on
        /// each side that stays -1 and gives empty space around the tiles.
        /// </summary>
        public void newGame(int rowCount, int columnCount, String folder_path)
        {
            random_event_number = 10;

            // add 3 shuffle step.
            shuffle_count = 3;
            hint_count = 3;
            shuffleTextCount.Text = "" + shuffle_count;
            hintTextCount.Text = "" + hint_count;

            b_inGame = true;
            totalTime = 30 * 1000;
            leftTime = totalTime;
            
            // the time to do random event
            random_shuffle_probability = timeInterval / (totalTime / random_event_number);
            Console.WriteLine(random_shuffle_probability);

            finishTrans.X = 10000;
            finishTrans.Y = 10000;

            // e.g. 4 x 5 tiles give a 6 x 7 grid.
            m = rowCount + 2;
            n = columnCount + 2;
            loadImage(folder_path);
            imagesGrid.Children.Clear();
            imagesGrid.RowDefinitions.Clear();
            imagesGrid.ColumnDefinitions.Clear();
            b_firstSelected = false;


            logicGrid = new lianliankanGrid(m, n);
            for (int i = 0; i < m; i++)
            {
                imagesGrid.RowDefinitions.Add(new RowDefinition());
            }
            for (int i = 0; i < n; i++)
            {
                imagesGrid.ColumnDefinitions.Add(new ColumnDefinition());
            }


            /// Initialize the logic map
            initialize_logic_grids();


            
            buttonGroup = new ImageButton[m, n];
            for (int i = 0; i < m; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    buttonGroup[i, j] = new ImageButton();
                    if (logicGrid.values[i, j] > 0)
                    {
                        imagesGrid.Children.Add(buttonGroup[i, j]);
                        Grid.SetRow(buttonGroup[i, j], i);
                        Grid.SetColumn(buttonGroup[i, j], j);
                        int value = logicGrid.values[i, j];
                        buttonGroup[i, j].setImage(button_images[value - 1]);
                        buttonGroup[i, j].Appear();
                        Panel.SetZIndex(buttonGroup[i, j], 20);
                    }
                }
            }
        }

        /// <summary>
        /// Ends the round: b_game_win records the result for playButton2_Click, and every button is
        /// frozen.
        /// </summary>
        public void GameOver(bool b_win)
        {
            b_game_win = b_win;
            b_inGame = false;
            for (int i = 0; i < m; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    if (buttonGroup[i, j] != null)
                    {
                        buttonGroup[i, j].setFrozen();
                    }
                }
            }

            // A win on the last round shows the throughTrans overlay and offers no next round.
            if (b_win && current_round == max_round)
            {
                throughTrans.X = 0;
                throughTrans.Y = 0;
                return;
            }
            // Otherwise the finishTrans overlay appears with a button that either advances or
            // retries.
            if (b_win) {
                playButton2.Content = "Next Round";
            } else {
                playButton2.Content = "Retry";
            }

            finishTrans.X = 0;
            finishTrans.Y = 0;

            if (b_win) {
                WinLoseLabel.Content = "You Win!";
            } else {
                WinLoseLabel.Content = "You Lose!";
            }
        }

        /// <summary>
        /// Fills every cell except the outer ring with values 1..image_number so each value appears
        /// an even number of times. With C interior cells and k images, each value gets t = C / k
        /// rounded down to even, and the leftover ti cells go in pairs to the first ti / 2 values.
        /// </summary>
        public void initialize_logic_grids()
        {
            int[] NumberOfImage = new int[image_number + 1];

            // Example: C = 20, k = 6 gives t = 3, ti = 2; t is odd, so t = 2 and ti = 8; ti / 2 =
            // 4, so values 1 to 4 get 4 cells and 5 to 6 get 2, 20 in all.
            int ti = (m - 2) * (n - 2) % image_number;
            int t = (m - 2) * (n - 2) / image_number;
            // make t even.
            if (t % 2 == 1) {
                t--;
                ti += image_number;
            }

            // With t even, ti is odd exactly when C is odd, and then the method returns with every
            // cell still -1.
            if (ti % 2 != 0) // never enter
                return;
            ti = ti / 2;

            for (int i = 1; i <= image_number; i++)
            {
                if (i <= ti)
                {
                    NumberOfImage[i] = t + 2;
                }
                else
                {
                    NumberOfImage[i] = t;
                }
            }
            // Rejection sampling draws from 0..image_number and retries on 0 or a used-up value;
            // it ends because the counts add up to exactly the cells being filled.
            Random ran = new Random();
            for (int i = 0; i < m; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    if (i == 0 || i == m - 1 || j == 0 || j == n - 1) { 
                        logicGrid.values[i, j] = -1; // -1 is invalid.
                    } else {
                        int p = 0;
                        do
                        {
                            p = ran.Next(0, image_number+1);
                        } while (p == 0 || p == (image_number+1) || NumberOfImage[p] == 0);
                        logicGrid.values[i, j] = p;
                        NumberOfImage[p]--;
                    }
                }
            }
        }

        /// <summary>
        /// Same distribution as initialize_logic_grids, but the playable cells are the map's
        /// non-negative entries, so the map decides the empty cells and any border.
        /// </summary>
        private void initialize_logic_grids_from_map(int[,] logic_map) {
            // first count the number of legal block
            int c = 0;
            for (int i = 0; i < m; i++) {
                for (int j = 0; j < n; j++) {
                    if (logic_map[i, j] >= 0) {
                        c++;
                    }
                }
            }


            int[] NumberOfImage = new int[image_number + 1];

            int ti = c % image_number;
            int t = c / image_number;
            // make t even.
            if (t % 2 == 1) {
                t--;
                ti += image_number;
            }

            // Returns with all cells -1 when the map has an odd number of playable cells.
            if (ti % 2 != 0) // never enter
                return;
            ti = ti / 2;

            for (int i = 1; i <= image_number; i++)
            {
                if (i <= ti)
                {
                    NumberOfImage[i] = t + 2;
                }
                else
                {
                    NumberOfImage[i] = t;
                }
            }
            Random ran = new Random();
            for (int i = 0; i < m; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    if (logic_map[i, j] < 0)
                    { 
                        logicGrid.values[i, j] = -1; // -1 is invalid.
                    } else {
                        int p = 0;
                        do
                        {
                            p = ran.Next(0, image_number + 1);
                        } while (p == 0 || p == (image_number + 1) || NumberOfImage[p] == 0);
                        logicGrid.values[i, j] = p;
                        NumberOfImage[p]--;
                    }
                }
            }
        }

        /// <summary>
        /// Draws the matched path over the board and fades it out over one second.
        /// </summary>
        private void drawLine(List<IntPoint> pathList)
        {
            double deltaY = imagesGrid.ActualHeight / m;
            double deltaX = imagesGrid.ActualWidth / n;

            List<Point> points = new List<Point>();
            foreach (IntPoint point in pathList)
            {
                // x is the row and y the column, so y gives the horizontal pixel at a cell centre;
                // e.g. width 800 with n = 10 gives deltaX = 80, and column 3 maps to 280.
                points.Add(new Point(point.y * deltaX + deltaX / 2, point.x * deltaY + deltaY / 2));
            }

            PathFigure pathFigure = new PathFigure();
            pathFigure.StartPoint = points[0];

            for (int i = 1; i < points.Count; i++)
            {
                pathFigure.Segments.Add(new LineSegment(points[i], true));
            }

            PathGeometry pathGeometry = new PathGeometry();
            pathGeometry.Figures.Add(pathFigure);
            System.Windows.Shapes.Path linePath = new System.Windows.Shapes.Path();
            linePath.Data = pathGeometry;
            linePath.Stroke = Brushes.Black;
            linePath.StrokeThickness = 5;
            linePath.RenderTransform = new RotateTransform();
            TransformGroup tg = new TransformGroup();
            TranslateTransform translateTransform = new TranslateTransform();
            translateTransform.X = 0;
            translateTransform.Y = 0;
            tg.Children.Add(translateTransform);
            // The TranslateTransform must be the group's first child, because an animation below
            // targets RenderTransform.Children[0].X.
            linePath.RenderTransform = tg;



            // Points use imagesGrid's cell layout while the path sits in KernelGrid at row 1,
            // column 0, drawn above the tiles' z-index of 20.
            Grid.SetRow(linePath, 1);
            Grid.SetColumn(linePath, 0);
            Panel.SetZIndex(linePath, 100);
            KernelGrid.Children.Add(linePath);

            Storyboard story = new Storyboard();
            DoubleAnimation animLeft = new DoubleAnimation();
            // After the 1 s fade, this moves the path 1e6 units right within 10 ms, out of view.
            animLeft.By = 1e6;
            animLeft.Duration = new Duration(TimeSpan.FromMilliseconds(10));
            animLeft.BeginTime = TimeSpan.FromMilliseconds(1000);
            Storyboard.SetTarget(animLeft, linePath);
            Storyboard.SetTargetProperty(animLeft, new PropertyPath("RenderTransform.Children[0].X"));
            story.Children.Add(animLeft);

            DoubleAnimation animDisappear = new DoubleAnimation();
            animDisappear.From = 1;
            animDisappear.To = 0;
            animDisappear.Duration = new Duration(TimeSpan.FromMilliseconds(1000));
            Storyboard.SetTarget(animDisappear, linePath);
            Storyboard.SetTargetProperty(animDisappear, new PropertyPath("Opacity"));
            story.Children.Add(animDisappear);

            story.Begin();
        }

        /// <summary>
        /// Clears the pending first selection, if there is one.
        /// </summary>
        private void Deselect_Button()
        {
            if (b_firstSelected == false)
            {
                return;
            }
            b_firstSelected = false;
            buttonGroup[selectedRow1, selectedCol1].Deselect();
        }

        /// <summary>
        /// The first click on a cell holding a value marks it; the second click tries to match it
        /// with the first.
        /// </summary>
        private void KernelGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!b_inGame) {
                return;
            }

            Point p = e.GetPosition(imagesGrid);
            double deltaY = imagesGrid.ActualHeight / m;
            double deltaX = imagesGrid.ActualWidth / n;
            // The position is turned into a cell by dividing by the cell size and flooring; clicks
            // outside imagesGrid give out-of-range cells and are ignored.
            int row = (int)Math.Floor(p.Y / deltaY);
            int col = (int)Math.Floor(p.X / deltaX);

            if (row < 0 || row > m - 1 || col < 0 || col > n - 1) {
                return;
            }

            // Negative cells are empty or already removed, so they cannot be selected.
            if (logicGrid.values[row, col] < 0) {
                return;
            }

            if (b_firstSelected == false)
            {
                b_firstSelected = true;
                selectedCol1 = col;
                selectedRow1 = row;
                buttonGroup[selectedRow1, selectedCol1].b_selected = true;
            }
            else
            {
                // Clicking the selected cell again keeps it selected.
                if (selectedRow1 == row && selectedCol1 == col) {
                    return;
                }
                    
                Console.WriteLine("hello world!");
                List<IntPoint> pathList = GridUtil.IsConnected(logicGrid,
                    new IntPoint(selectedRow1, selectedCol1), new IntPoint(row, col));
                // The selection is cleared whether or not the pair connects.
                b_firstSelected = false;

                if (pathList == null)
                {
                    buttonGroup[selectedRow1, selectedCol1].Deselect();
                }
                else
                {
                    buttonGroup[selectedRow1, selectedCol1].Disappear();
                    buttonGroup[row, col].Disappear();
                    drawLine(pathList);
                    // The cells become -1 after the line is drawn, so later connection checks and
                    // the win test treat them as empty.
                    logicGrid.values[selectedRow1, selectedCol1] = -1;
                    logicGrid.values[row, col] = -1;

                    if (logicGrid.isAllNegative())
                    {
                        GameOver(true);
                    }
                }
            }
        }

        private void imagesGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // judge whether in game
            if (!b_inGame) {
                return;
            }
            Deselect_Button();
        }

        private void playButton_Click(object sender, RoutedEventArgs e)
        {
            // Restarts the current map, reloading time, shuffle and hint counts from the file.
            newGameFromFile(game_map_path);
        }

        private void leftButton2_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Player shuffles spend shuffle_count; timer shuffles do not.
        /// </summary>
        private void shuffleButton_Click(object sender, RoutedEventArgs e) {
            if (!b_inGame) {
                return;
            }
            shuffle(true);
        }

        private void hintButton_Click(object sender, RoutedEventArgs e)
        {
            if (!b_inGame) {
                return;
            }
            hint();
        }

        /// <summary>
        /// Copies GridUtil.Shuffle's values into every non-negative cell and redraws it. b_appear
        /// true is a player shuffle that needs and spends one shuffle_count and replays Appear;
        /// false is a free shuffle from the timer or hint that plays rotateStory.
        /// </summary>
        private void shuffle(bool b_appear) {
            if (b_appear) {
                if (shuffle_count <= 0) {
                    return;
                }
                shuffle_count -= 1;
            }

            shuffleTextCount.Text = "" + shuffle_count;
            GridInterface newGrid = GridUtil.Shuffle(logicGrid);
            for (int i = 0; i < logicGrid.m; i++) {
                for (int j = 0; j < logicGrid.n; j++) {
                    // Empty cells are skipped, so -1 cells keep their place.
                    if (logicGrid.values[i, j] >= 0) {
                        logicGrid.values[i, j] = newGrid.GetValue(i, j);
                        int value = logicGrid.values[i, j];
                        buttonGroup[i, j].setImage(button_images[value - 1]);
                        // A running hint sparkle is stopped because the tiles it marked have
                        // moved.
                        buttonGroup[i, j].sparkleStory.Stop();
                        if (b_appear) {
                            buttonGroup[i, j].Appear();
                        } else {
                            buttonGroup[i, j].rotateStory.Begin();
                        }
                        // Any pending selection is dropped, since the selected cell may now hold
                        // another value.
                        b_firstSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Spends one hint before searching. While GridUtil.FindConnected returns null, free
        /// shuffles repeat; then the first and last points of the returned path are the matching
        /// pair, and both start sparkling.
        /// </summary>
        private void hint() {
            if (hint_count <= 0) {
                return;
            }
            hint_count -= 1;
            hintTextCount.Text = "" + hint_count;
            List<IntPoint> list = GridUtil.FindConnected(logicGrid);
            while (list == null) {
                // no hint exist.
                shuffle(false);
                list = GridUtil.FindConnected(logicGrid);
            }
            IntPoint p1 = list[0];
            IntPoint p2 = list[list.Count - 1];

            Deselect_Button();
            buttonGroup[p1.x, p1.y].sparkleStory.Begin();
            buttonGroup[p2.x, p2.y].sparkleStory.Begin();
        }

        /// <summary>
        /// Starts over from maps\0.map.
        /// </summary>
        private void ReplayBeginButton_Click(object sender, RoutedEventArgs e) {
            current_round = 0;
            string map_file_name = @"maps\" + current_round + ".map";
            newGameFromFile(map_file_name);
        }

        private void ReplayLastButton_Click(object sender, RoutedEventArgs e) {
            newGameFromFile(game_map_path);
        }

        private void playButton2_Click(object sender, RoutedEventArgs e) {
            // After a win the next numbered map loads; after a loss the same map reloads.
            if (b_game_win) {
                current_round += 1;
                string map_file_name = @"maps\" + current_round + ".map";
                newGameFromFile(map_file_name);
            } else {
                newGameFromFile(game_map_path);
            }
        }
    }

    /// <summary>
    /// Game board stored as values[row, column] with -1 for empty cells, passed to GridUtil through
    /// GridInterface.
    /// </summary>
    public class lianliankanGrid: GridInterface
    {
        public int[,] values;
        public int m, n;// row and column

        public lianliankanGrid(int rowCount, int columnCount)
        {
            m = rowCount;
            n = columnCount;
            values = new int[m, n];
            for (int i = 0; i < m; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    values[i, j] = -1;
                }
            }
        }

        public int GetWidth()
        {
            return n;
        }

        public int GetHeight()
        {
            return m;
        }
        public int GetValue(IntPoint p)
        {
            return values[p.x, p.y];
        }
        public int GetValue(int r, int c)
        {
            return values[r, c];
        }

        /// <summary>
        /// Win test: true once no cell has a value of 0 or more.
        /// </summary>
        public bool isAllNegative()
        {
            for (int i = 0; i < m; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    if (values[i, j] >= 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
