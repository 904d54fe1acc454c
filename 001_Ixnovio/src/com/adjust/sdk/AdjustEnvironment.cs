/*
 * Two SDK environments: Sandbox is 0, Production is 1.
 */
namespace com.adjust.sdk {
    public enum AdjustEnvironment {
        Sandbox,
        Production  
    };
}
