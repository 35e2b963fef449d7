/* Stand-in for the engine's native library AzureMobile: the entry points that ANativeRuntime,
   AudioCode and AutoMove import, written from those callers. */
