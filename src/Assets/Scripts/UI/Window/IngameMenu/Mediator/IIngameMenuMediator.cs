namespace Assets.Scripts.UI.Window.IngameMenu.Mediator
{
    /// <summary>
    /// Mediator interface for the ingame menu.
    /// </summary>
    public interface IIngameMenuMediator : IMediator
    {
        /// <summary>
        ///  Displays the ingame menu window
        /// </summary>
        public void DisplayWindow();

        /// <summary>
        /// Handles the button click of the Continue button
        /// </summary>
        public void OnContinueButtonClick();

        /// <summary>
        /// Handles the button click of the Music enabled button
        /// </summary>
        public void OnMusicEnabledButtonClick();

        /// <summary>
        /// Handles the button click of the Music disabled button
        /// </summary>
        public void OnMusicDisabledButtonClick();

        /// <summary>
        /// Handles the button click of the Sound enabled button
        /// </summary>
        public void OnSoundEnabledButtonClick();

        /// <summary>
        /// Handles the button click of the Sound disabled button
        /// </summary>
        public void OnSoundDisabledButtonClick();

        /// <summary>
        /// Handles the button click of the map button
        /// </summary>
        void OnMapButtonClick();

        /// <summary>
        /// Handles the button click of the menu button
        /// </summary>
        void OnMainMenuClick();
    }
}
