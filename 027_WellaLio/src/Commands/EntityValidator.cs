using CashRegister;

namespace Commands;

/* START Class One */

internal sealed class EntityValidator : Validator<DocumentRecord> {
    /* START Fields */
    private readonly DocumentValidationOptions validation;
    /* END Fields */

    /* START Constructors */
    public EntityValidator() {
        // The base parameterless constructor also builds its own generic options, so this instance
        // holds two separate option objects.
        validation = new DocumentValidationOptions();
    }
    /// <summary>
    /// scope is handed to the base first, which throws on null before scope.Validation is read
    /// here.
    /// </summary>
    public EntityValidator(DocumentValidationScope scope) : base(scope) {
        validation = new DocumentValidationOptions(scope.Validation);
    }
    /// <summary>
    /// Passes the same options object to the base, so both views share one instance.
    /// </summary>
    public EntityValidator(DocumentValidationOptions options) : base(options) {
        validation = options;
    }
    /* END Constructors */

    /* START Properties */
    public DocumentValidationOptions Validation => validation;
    /* END Properties */
}

/* END Class One */
