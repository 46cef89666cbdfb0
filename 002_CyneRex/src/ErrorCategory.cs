internal enum ErrorCategory {
    BadArgument,
    ValidationFailed,
    ApplicationError,
    Cancelled,
    Unhandled,
}
