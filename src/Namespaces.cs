/*
 * Declares the namespaces that some files import but whose types none of them use.
 */
namespace JiniUtils { }

namespace Conditions { }

namespace TBDefine { }

namespace CYVATIX.TableRecords { }
