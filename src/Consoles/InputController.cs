/*
 * Keeps two snapshots of keyboard and left mouse button state, last frame and this frame, so
 * callers can detect a press that started this frame. update must run once per frame before any
 * query: it moves the current snapshot into the previous one, then polls OpenTK for fresh state.
 * All state is static, and the private constructor blocks instances.
 */
using System.Collections.Generic;
using OpenTK.Input;


namespace LD45.Consoles {
    public class InputController {

        private InputController() { }

        /// <summary>
        /// Indexed by the integer value of Key; only values 0 to listLength-1 are tracked.
        /// </summary>
        private static List<bool> wasKeyDownLastFrameList;
        private static List<bool> isKeyDownThisFrameList;

        private static bool wasMousePressedLastFrame;
        private static bool isMousePressedThisFrame;

        private static int listLength = 128;

        /// <summary>
        /// Both lists start filled with false, so on the first frame no key counts as held before.
        /// </summary>
        private static void init() {
            wasKeyDownLastFrameList = new List<bool>();
            for (int i = 0; i < listLength; i++) {
                wasKeyDownLastFrameList.Add(false);
            }
            isKeyDownThisFrameList = new List<bool>();
            for (int i = 0; i < listLength; i++) {
                isKeyDownThisFrameList.Add(false);
            }
        }
        
        /// <summary>
        /// True only on the frame where a key goes from up to down; while the key stays held it
        /// returns false.
        /// </summary>
        public static bool wasKeyJustPressed(Key key) {
            if (wasKeyDownLastFrameList == null) {
                init();
            }
            if (wasKeyDownLastFrameList[(int) key]) {
                return false;
            }
            return isKeyDownThisFrameList[(int) key];
        }

        public static bool wasMouseJustPressed() {
            if (wasMousePressedLastFrame) {
                return false;
            }
            return isMousePressedThisFrame;
        }
        
        public static void update() {
            if (wasKeyDownLastFrameList == null) {
                init();
            }
            // Copying before polling is what makes the previous snapshot hold last frame's state.
            // Swapping the two loops would make the snapshots equal, so no press would ever be
            // reported.
            for (int i = 0; i < listLength; i++) {
                wasKeyDownLastFrameList[i] = isKeyDownThisFrameList[i];
            }
            for (int i = 0; i < listLength; i++) {
                isKeyDownThisFrameList[i] = Keyboard.GetState().IsKeyDown((Key) i);
            }

            wasMousePressedLastFrame = isMousePressedThisFrame;
            isMousePressedThisFrame = Mouse.GetState().IsButtonDown(MouseButton.Left);
        }
    }
}
