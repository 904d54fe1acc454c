namespace com.adjust.sdk {
    public enum AdjustLogLevel {
        /// <summary>
        /// Each higher level hides all lower ones; Suppress at 7 hides everything.
        /// </summary>
        Verbose = 1,    // enable all log output
        Debug   = 2,    // disable verbose log
        Info    = 3,    // disable debug log
        Warn    = 4,    // disable info log
        Error   = 5,    // disable warn log
        Assert  = 6,    // disable error log
        Suppress = 7    // disable assert log
    };
}
