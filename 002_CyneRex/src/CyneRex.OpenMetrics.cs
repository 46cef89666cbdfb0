/// <summary>
/// Holds paging settings and applies them to a query, turns exceptions into an error category plus
/// a list of ErrorInfo entries, maps ErrorCode values to HTTP status codes, and keeps four integer
/// cache settings with defaults. ApplyPaging reads three things from a PagingOptions: its sorter,
/// its offset and its page size. The ErrorCode values that MapException puts into each ErrorInfo
/// are the same type that ToStatusCode accepts.
/// </summary>
internal sealed class PagingOptions<T> {
    private ushort pageSize;
    private uint offset;
    private System.Func<System.Linq.IQueryable<T>, System.Linq.IOrderedQueryable<T>> sorter;
    /// <summary>
    /// The range is checked only where data-annotation validation runs; the setter itself stores
    /// any ushort, including 0.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Range(1, 65535)]
    public ushort PageSize {
        get {
            return pageSize;
        }
        set {
            pageSize = value;
        }
    }
    public uint GetOffset() {
        return offset;
    }
    /// <summary>
    /// The offset counts items, not pages, because ApplyPaging passes it straight to Skip; to start
    /// at the third page of 20, set 40.
    /// </summary>
    public void SetOffset(uint value) {
        offset = value;
    }
    public System.Func<System.Linq.IQueryable<T>, System.Linq.IOrderedQueryable<T>> GetSorter() {
        return sorter;
    }
    /// <summary>
    /// A sorter has to be set before ApplyPaging is called, because without one ApplyPaging returns
    /// null instead of a query.
    /// </summary>
    public void SetSorter(System.Func<System.Linq.IQueryable<T>, System.Linq.IOrderedQueryable<T>> value) {
        sorter = value;
    }
}
internal static class ExceptionMapper {
    /// <summary>
    /// The first matching type wins. Subclasses such as ArgumentNullException land in the
    /// ArgumentException branch. TaskCanceledException is checked before
    /// OperationCanceledException, although both branches give the same result. An exception that
    /// matches no branch becomes Unhandled with code Unknown, and a null argument fails when
    /// Message is read.
    /// </summary>
    public static System.ValueTuple<ErrorCategory, ErrorInfo[]> MapException(System.Exception exception) {
        System.ArgumentException argumentException = exception as System.ArgumentException;
        if (argumentException != null) {
            return new System.ValueTuple<ErrorCategory, ErrorInfo[]>(ErrorCategory.BadArgument, new ErrorInfo[]{new ErrorInfo(){Code = ErrorCode.InvalidInput, Message = argumentException.Message}});
        }
        FluentValidation.ValidationException validationException = exception as FluentValidation.ValidationException;
        if (validationException != null) {
            // The first entry carries the exception's overall message, and one entry follows for
            // each failure, with its code, property name and severity in Details. Two failures
            // therefore give three entries.
            return new System.ValueTuple<ErrorCategory, ErrorInfo[]>(ErrorCategory.ValidationFailed, System.Linq.Enumerable.ToArray<ErrorInfo>(System.Linq.Enumerable.Concat<ErrorInfo>(new ErrorInfo[]{new ErrorInfo(){Code = ErrorCode.InvalidInput, Message = validationException.Message}}, System.Linq.Enumerable.Select<FluentValidation.Results.ValidationFailure, ErrorInfo>(validationException.Errors, (FluentValidation.Results.ValidationFailure failure) => new ErrorInfo(){
                Code = ErrorCode.InvalidInput,
                Message = failure.ErrorMessage,
                Details = new Triple<string, string, FluentValidation.Severity>(failure.ErrorCode, failure.PropertyName, failure.Severity)
            }))));
        }
        ApplicationErrorException applicationException = exception as ApplicationErrorException;
        if (applicationException != null) {
            // This is the only branch where the code comes from the exception rather than being
            // fixed here.
            return new System.ValueTuple<ErrorCategory, ErrorInfo[]>(ErrorCategory.ApplicationError, new ErrorInfo[]{new ErrorInfo(){Code = applicationException.GetErrorCode(), Message = applicationException.Message}});
        }
        Microsoft.AspNetCore.JsonPatch.Exceptions.JsonPatchException patchException = exception as Microsoft.AspNetCore.JsonPatch.Exceptions.JsonPatchException;
        if (patchException != null) {
            return new System.ValueTuple<ErrorCategory, ErrorInfo[]>(ErrorCategory.ValidationFailed, new ErrorInfo[]{new ErrorInfo(){Code = ErrorCode.InvalidInput, Message = patchException.Message}});
        }
        System.Threading.Tasks.TaskCanceledException taskCanceledException = exception as System.Threading.Tasks.TaskCanceledException;
        if (taskCanceledException != null) {
            return new System.ValueTuple<ErrorCategory, ErrorInfo[]>(ErrorCategory.Cancelled, new ErrorInfo[]{new ErrorInfo(){Code = ErrorCode.Cancelled, Message = taskCanceledException.Message}});
        }
        System.OperationCanceledException operationCanceledException = exception as System.OperationCanceledException;
        if (operationCanceledException != null) {
            return new System.ValueTuple<ErrorCategory, ErrorInfo[]>(ErrorCategory.Cancelled, new ErrorInfo[]{new ErrorInfo(){Code = ErrorCode.Cancelled, Message = operationCanceledException.Message}});
        }
        return new System.ValueTuple<ErrorCategory, ErrorInfo[]>(ErrorCategory.Unhandled, new ErrorInfo[]{new ErrorInfo(){Code = ErrorCode.Unknown, Message = exception.Message}});
    }
}
internal static class StatusCodeMapping {
    /// <summary>
    /// The table has entries for only five codes. Cancelled, and any code an
    /// ApplicationErrorException supplies that isn't listed, resolve to the caller's fallback.
    /// </summary>
    private static readonly System.Collections.Generic.IReadOnlyDictionary<ErrorCode, System.Net.HttpStatusCode> statusCodes = new System.Collections.Generic.Dictionary<ErrorCode, System.Net.HttpStatusCode>(){{ ErrorCode.InvalidInput, System.Net.HttpStatusCode.BadRequest }, { ErrorCode.Unknown, System.Net.HttpStatusCode.InternalServerError }, { ErrorCode.NotFound, System.Net.HttpStatusCode.NotFound }, { ErrorCode.Forbidden, System.Net.HttpStatusCode.Forbidden }, { ErrorCode.Unauthorized, System.Net.HttpStatusCode.Unauthorized }};
    public static System.Net.HttpStatusCode ToStatusCode(this ErrorCode code, System.Net.HttpStatusCode fallback) {
        System.Net.HttpStatusCode statusCode;
        if (statusCodes.TryGetValue(code, out statusCode)) {
            return statusCode;
        }
        return fallback;
    }
}
internal static class PagingExtensions {
    /// <summary>
    /// The query is sorted before Skip and Take, so that pages come from a fixed order. With offset
    /// 20 and page size 10 it yields the 21st through 30th sorted items.
    /// </summary>
    public static System.Linq.IQueryable<T> ApplyPaging<T>(this System.Linq.IQueryable<T> source, PagingOptions<T> options) {
        System.Func<System.Linq.IQueryable<T>, System.Linq.IOrderedQueryable<T>> sorter = options.GetSorter();
        if (sorter == null) {
            return null;
        }
        return System.Linq.Queryable.Take<T>(System.Linq.Queryable.Skip<T>(sorter.Invoke(source), (int)options.GetOffset()), (int)options.PageSize);
    }
}
/// <summary>
/// The defaults hold until a setter is called, and the setters store any int without checking it,
/// so zero or negative values pass through.
/// </summary>
internal sealed class CacheSettings {
    private int itemLimit = 10;
    private int timeoutSeconds = 60;
    private int retryLimit = 10;
    private int refreshSeconds = 30;
    public CacheSettings() {
    }
    public int GetItemLimit() {
        return itemLimit;
    }
    public void SetItemLimit(int value) {
        itemLimit = value;
    }
    public int GetTimeoutSeconds() {
        return timeoutSeconds;
    }
    public void SetTimeoutSeconds(int value) {
        timeoutSeconds = value;
    }
    public int GetRetryLimit() {
        return retryLimit;
    }
    public void SetRetryLimit(int value) {
        retryLimit = value;
    }
    public int GetRefreshSeconds() {
        return refreshSeconds;
    }
    public void SetRefreshSeconds(int value) {
        refreshSeconds = value;
    }
}
