/*
 * Caches a reference to the scene object named MCP; SubmitScore looks it up on first use, and
 * looks again only while the cached reference is still null.
 */
using UnityEngine;

namespace Games.Shared {
    public class ProxyMCP {
        GameObject mcp;

        public ProxyMCP() {
        }

        public void SubmitScore() {
            FindIfNotAvailable();
            if (mcp) {
            }
        }

        public void StartGame() {
        }

        public void EndGame() {
        }

        void FindIfNotAvailable() {
            if (mcp == null) {
                mcp = GameObject.Find("MCP");
            }
        }
    }
}
