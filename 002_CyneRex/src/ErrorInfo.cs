internal sealed class ErrorInfo {
    public ErrorCode Code { get; set; }
    public string Message { get; set; }
    /// <summary>
    /// Validation failures put a Triple of error code, property name and severity here; other
    /// entries leave it null.
    /// </summary>
    public object Details { get; set; }
}
