# The module that every Python plug-in, script and debug run imports. PythonDataPlugin
# sets its values before the plug-in runs: the data store, the environment, the plug-in's
# parameters and its progress information.
ds = None
env = None
params = None
progressInfo = None
