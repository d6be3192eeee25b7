using System;

namespace Pririvia.Eapp.BusinessObjects
{
    using System;
    /// <summary>
    /// Type of card as submitted to the Payment Gateway
    /// </summary>
    [Serializable()]
    public enum PaymentResponseCodeCreditTypes
    {
        /// <summary>
        /// Credit type not known.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Credit type of credit.
        /// </summary>
        Credit = 2,

        /// <summary>
        /// Credit type of debit.
        /// </summary>
        Debit = 4,

        /// <summary>
        /// Credit type of prepaid.
        /// </summary>
        PrePaid = 8

    }

    /// <summary>
    /// Specifies the type of issuing card.
    /// </summary>
    [Serializable()]
    public enum PaymentResponseCodeCompanyTypes
    {
        /// <summary>
        /// Issuer type not known.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Issuer of type Visa.
        /// </summary>
        Visa = 3,

        /// <summary>
        /// Issuer of type MasterCard.
        /// </summary>
        MasterCard = 5,

        /// <summary>
        /// Issuer of type Discover.
        /// </summary>
        Discover = 8
    }
}
