namespace CyroRex.Payme
{
    /// <summary>The account number of a Payme link.</summary>
    public readonly record struct Iban(string Value)
    {
        public static explicit operator Iban(string value) => new(value);

        public override string ToString() => Value;
    }

    /// <summary>The amount of a Payme link.</summary>
    public readonly record struct Amount(decimal Value)
    {
        public static explicit operator Amount(decimal value) => new(value);
    }

    /// <summary>The payment identifier (end-to-end id) of a Payme link.</summary>
    public readonly record struct PaymentEndToEndId(string Value)
    {
        public static explicit operator PaymentEndToEndId(string value) => new(value);
    }

    /// <summary>The creditor (recipient) name of a Payme link.</summary>
    public readonly record struct CreditorName(string Value)
    {
        public static explicit operator CreditorName(string value) => new(value);
    }
}
