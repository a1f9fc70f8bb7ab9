namespace landavex
{
    //Questa classe statica contiene le risorse relative agli errori personalizzati
    public static class GenericExceptionErrors
    {
        //Errore internet non disponibile
        public static string DeviceInternetConnectionErrorTitle = "Ops! ";
        /// <summary>
        /// Shown together with the title when the device has no active connection.
        /// </summary>
        public static string DeviceInternetConnectionErrorMessage = "La connessione ad internet non sembra essere attiva sul tuo dispositivo.";
    }

}
