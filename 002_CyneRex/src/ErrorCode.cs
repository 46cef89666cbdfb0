internal enum ErrorCode {
    InvalidInput,
    Unknown,
    NotFound,
    Forbidden,
    Unauthorized,
    Cancelled,
}
