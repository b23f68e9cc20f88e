/*
 * Base class for the wizard's step pages, holding the current step and the step count, and the
 * shared behaviour built on them. CreateProgressRow turns those two fields into a row of clickable
 * dots. Clicking a dot other than the current one builds the page for that step and navigates to
 * it. Every page created this way has its Return wired to Wizard_ReturnBack, so results pass back
 * up the chain. The remaining protected handlers let a grid drag the main window and show a move
 * cursor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Adobe.Libraries.UI.Views
{
    public class WizardResultPageFunction : System.Windows.Navigation.PageFunction<WizardResult>
    {
        #region Protected Methods

        /// <summary>
        /// Adds one 10x10 Grid per step to sp, each holding an 8x8 ellipse and tagged with its
        /// 1-based step number. For example, with _currentStep 2 and _numSteps 6 the row gets six
        /// dots: the second uses the highlight colour and the rest are white. Callers must set both
        /// fields first; if _numSteps is 0, nothing is added.
        /// </summary>
        protected void CreateProgressRow(StackPanel sp)
        {
            //Create elipses for the number of items in the current section
            for (int i = 1; i <= _numSteps; i++)
            {
                // Declared inside the loop body, so each iteration's hover lambdas capture their
                // own ellipse rather than a shared one.
                var aEllipse = new Ellipse();
                aEllipse.Width = 8;
                aEllipse.Height = 8;
                aEllipse.Stretch = Stretch.Uniform;
                aEllipse.HorizontalAlignment = HorizontalAlignment.Center;
                aEllipse.VerticalAlignment = VerticalAlignment.Center;

                var aSolidColorBrush = new SolidColorBrush();
                if (i == _currentStep)
                {
                    aSolidColorBrush.Color = Color.FromRgb(0, 180, 165);
                }
                else
                {
                    aSolidColorBrush.Color = Colors.White;
                }
                aEllipse.Fill = aSolidColorBrush;

                var aGrid = new Grid();
                aGrid.Tag = i;
                aGrid.Width = 10;
                aGrid.Height = 10;
                aGrid.Margin = new Thickness(4.5, 0, 4.5, 0);
                aGrid.Cursor = Cursors.Hand;
                aGrid.HorizontalAlignment = HorizontalAlignment.Center;
                aGrid.VerticalAlignment = VerticalAlignment.Center;

                aGrid.Children.Add(aEllipse);
                aGrid.Cursor = Cursors.Hand;
                aGrid.MouseLeftButtonDown += new MouseButtonEventHandler(Grid_Click);
                // Hovering tints dots other than the current one, and MouseLeave restores white.
                // Both handlers skip the current dot, so its highlight colour is kept.
                aGrid.MouseEnter += new MouseEventHandler((s, e) =>
                    {
                        var aTempEllipse = s as Grid;

                        // Do not do anything for current selection
                        if ((int)aTempEllipse.Tag == _currentStep)
                        {
                            return;
                        }

                        aEllipse.Fill = new SolidColorBrush(Color.FromRgb(0, 179, 165));
                    });
                aGrid.MouseLeave += new MouseEventHandler((s, e) =>
                {
                    var aTempEllipse = s as Grid;

                    // Do not do anything for current selection
                    if ((int)aTempEllipse.Tag == _currentStep)
                    {
                        return;
                    }

                    aEllipse.Fill = new SolidColorBrush(Colors.White);
                });

                sp.Children.Add(aGrid);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Passes the child page's ReturnEventArgs on unchanged, ending this page with the same
        /// result.
        /// </summary>
        public void Wizard_ReturnBack(object sender, System.Windows.Navigation.ReturnEventArgs<WizardResult> e)
        {
            OnReturn(e);
        }

        #endregion

        #region Helpers (1)

        /// <summary>
        /// Maps the clicked dot's Tag to a new page for that step; clicking the current dot does
        /// nothing.
        /// </summary>
        private void Grid_Click(object sender, RoutedEventArgs e)
        {
            var aEllipseGrid = sender as Grid;
            var aStep = (int)aEllipseGrid.Tag;
            var aSolidColorBrush = new SolidColorBrush();
            aSolidColorBrush.Color = Color.FromRgb(0, 180, 165);
            // Do not do anything for current selection
            if ((int)aEllipseGrid.Tag == _currentStep)
            {
                return;
            }

            var _wizardPage = new WizardResultPageFunction();

            switch (aStep)
            {
                // Each case passes the clicked step and the same _numSteps, so the new page's
                // progress row highlights the dot that was clicked.
                case 1: _wizardPage = new WizardWelcome(aStep, _numSteps); break;
                case 2: _wizardPage = new WizardPlayed(aStep, _numSteps); break;
                case 3: _wizardPage = new WizardDiscoverGames(aStep, _numSteps); break;
                case 4: _wizardPage = new WizardCreditsBadges(aStep, _numSteps); break;
                case 5: _wizardPage = new WizardPinned(aStep, _numSteps); break;
                case 6: _wizardPage = new WizardSettings(aStep, _numSteps); break;
            }

            // Subscribing here keeps the return chain intact, so a result from a page reached by a
            // dot click still flows back through this page.
            _wizardPage.Return += new System.Windows.Navigation.ReturnEventHandler<WizardResult>(Wizard_ReturnBack);

            NavigationService.Navigate(_wizardPage);
        }

        protected void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove returns only after the mouse button is released, so the pin check runs once
            // the drag ends.
            Application.Current.MainWindow.DragMove();
            MainWindow.CheckToPinAppToInitialPositionCmd.Execute(null);
        }

        protected void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.SizeAll;
        }
        protected void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        #endregion Helpers 

        #region Protected Fields

        /// <summary>
        /// Set by each step page's constructor; _currentStep is 1-based and is compared against the
        /// dots' Tag values.
        /// </summary>
        protected int _currentStep;
        protected int _numSteps;  
        #endregion
    }

}
