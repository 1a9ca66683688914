namespace Misalio
{
    /// <summary>
    /// Exception from data server request 
    /// </summary>
    class MisalioServiceException : Exception
    {
        public string ISBN { get; private set; }
        /// <summary>
        /// Rewrites "Isbn" to "ISBN" in the server text so messages read consistently; message must
        /// not be null.
        /// </summary>
        public MisalioServiceException(string isbn, string message) : base(message.Replace("Isbn", "ISBN"))
        {
            ISBN = isbn;
        }
    }
}
