using System;

namespace Briradex.DynamicRetail.PosDevices
{
    #region Event Arguments
    /// <summary>
    /// Carries the values from one read, tagged with the session id passed to the base class.
    /// </summary>
    [Serializable]
    public class ReadDataEventArgs : SessionEventArgs
    {
        /// <summary>
        /// These properties are set only by the constructor.
        /// </summary>
        public string AccountNumber { get; private set; }
        public string ExpirationDate { get; private set; }
        public string FirstName { get; private set; }
        public string LastName { get; private set; }


        public ReadDataEventArgs (int sessionId, string accountNo, string expirationDate, string firstName, string lastName)
            : base(sessionId)
        {
            this.AccountNumber = accountNo;
            this.ExpirationDate = expirationDate;
            this.FirstName = firstName;
            this.LastName = lastName;
        }
    }

    #endregion
}
