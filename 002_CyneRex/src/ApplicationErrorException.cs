internal class ApplicationErrorException : System.Exception {
    private readonly ErrorCode errorCode;
    public ApplicationErrorException(ErrorCode errorCode, string message) : base(message) {
        this.errorCode = errorCode;
    }
    public ErrorCode GetErrorCode() {
        return errorCode;
    }
}
