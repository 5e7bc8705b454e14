using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Universal.Android.Extensions;
using Universal.Common.Extensions;

namespace Universal.Android.App
{
    /// <summary>
    /// A simple activity builder that generates new view controllers and hosts them.
    /// </summary>
    public class SinglePageActivity : global::Android.Support.V7.App.AppCompatActivity
    {
        /// <summary>
        /// Basic view controller navigation stack.
        /// </summary>
        public Stack<IViewController> NavigationStack { get; protected set; }
        /// <summary>
        /// Controller whose View is currently in ActiveViewContainer. RemoveActiveViewController
        /// alone sets this to null without touching NavigationStack.
        /// </summary>
        public IViewController ActiveViewController { get; protected set; }
        protected ViewGroup ActiveViewContainer { get; set; }

        /// <summary>
        /// Reset in OnCreate and set on the first OnResume, so CreateInitialViewController runs
        /// once per OnCreate even though OnResume repeats.
        /// </summary>
        protected bool InitialViewControllerSet { get; set; }

        public SinglePageActivity()
        {
            this.NavigationStack = new Stack<IViewController>();
        }

        /// <summary>
        /// Set the content view of this activity.
        /// </summary>
        protected virtual void SetContentView()
        {
            this.SetContentView(new LinearLayout(this));
        }

        protected virtual IViewController CreateInitialViewController()
        {
            return null;
        }

        protected virtual ViewGroup FindActiveViewContainer()
        {
            return this.FindViewByType<ViewGroup>();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.InitialViewControllerSet = false;

            // Order matters: the container is searched for inside the content view. An override of
            // either method must still leave a ViewGroup that FindActiveViewContainer can find.
            this.SetContentView();
            this.ActiveViewContainer = this.FindActiveViewContainer();
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (!this.InitialViewControllerSet)
            {
                this.InitialViewControllerSet = true;

                // A null result leaves the container empty. The flag is already set, so later
                // resumes do not ask again.
                var viewController = this.CreateInitialViewController();
                if (viewController != null)
                    this.SetActiveViewController(viewController);
            }
        }

        public virtual void SetActiveViewController(IViewController viewController)
        {
            // Clears the container and notifies the old controller, but leaves it on
            // NavigationStack so NavigateBack can re-add its View later.
            this.RemoveActiveViewController();

            // The context is assigned before OnCreateView so the controller can build its View
            // with it. View must be non-null afterwards.
            viewController.OnSetContext(this);
            viewController.OnCreateView();
            viewController.View.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            this.ActiveViewContainer.AddView(viewController.View);
            this.ActiveViewController = viewController;
            this.NavigationStack.Push(viewController);

            // Runs only after the View is attached and the controller is on the stack.
            viewController.OnViewAdded();
        }

        /// <summary>
        /// Only public constructors are considered. A one-argument constructor whose parameter
        /// accepts this activity wins over a parameterless one.
        /// </summary>
        public virtual void SetActiveViewController<T>() where T : IViewController
        {
            var constructors = typeof(T).GetConstructors();

            //Attempt to get the constructor that takes the parent activity as a base context.
            if (constructors.Any(x => x.GetParameters().Length == 1 && x.GetParameters().First().ParameterType.IsAssignableFrom(this.GetType())))
            {
                var viewController = (T)Activator.CreateInstance(typeof(T), this);
                this.SetActiveViewController(viewController);
            }
            //If no activity view controller constructor is found, then attempt to get the default parameterless constructor.
            else if (constructors.Any(x => x.GetParameters().Length == 0))
            {
                var viewController = Activator.CreateInstance<T>();
                this.SetActiveViewController(viewController);
            }
            else
                throw new InvalidOperationException("No valid constructor found for the given class.");
        }

        /// <summary>
        /// Pop the top view controller off the navigation stack and go back to the previously active view controller.
        /// If the navigation stack does not have any more items left, then the parent back pressed action will be invoked.
        /// </summary>
        public virtual void NavigateBack()
        {
            // Pop throws InvalidOperationException on an empty stack. The previous controller is
            // shown with its existing View, and OnSetContext and OnCreateView are not called
            // again.
            this.NavigationStack.Pop();

            // When nothing remains below, OnBackPressed runs the activity's own back handling.
            this.RemoveActiveViewController();

            //Check the navigation stack to see if another view controller is available.            
            if (this.NavigationStack.TryPeek(out IViewController viewController))
            {
                viewController.View.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                this.ActiveViewContainer.AddView(viewController.View);
                this.ActiveViewController = viewController;

                viewController.OnViewAdded();
            }
            else
                this.OnBackPressed();
        }

        /// <summary>
        /// Navigates the history of the navigation stack to the given view controller if it exists.
        /// If the given view controller does not exist within the current navigation stack, then an exception will be thrown.
        /// </summary>
        public virtual void NavigateBackTo(IViewController viewController)
        {
            //Check if the current navigation stack is a subset of view controllers removing the first item.
            if (this.NavigationStack.Skip(1).Contains(viewController))
            {
                // Example: the stack from top to bottom is D, C, B, A, and the target is B.
                // Skip(1) sees C, B, A, so the check passes. The loop pops D, leaving C above B.
                // NavigateBack then pops C and shows B. Only D, still the active controller,
                // receives OnViewRemoved. Passing the current top controller throws.
                while (this.NavigationStack.Peek(1) != viewController)
                {
                    this.NavigationStack.Pop();
                }

                this.NavigateBack();
            }
            else
                throw new InvalidOperationException($"The specified view controller is not in the navigation stack history.");
        }

        /// <summary>
        /// Navigates the history of the navigation stack to the given view controller if it exists.
        /// If the given view controller does not exist within the current navigation stack, then a new instance of the view controller is created and navigated to.
        /// </summary>
        public virtual void NavigateBackToOrDefault<T>() where T : IViewController
        {
            //Check if the current navigation stack is a subset of view controllers removing the first item.
            if (this.NavigationStack.Skip(1).Any(x => typeof(T).IsAssignableFrom(x.GetType())))
            {
                // Matches T or any subclass, stopping at the nearest match below the top. A match
                // only at the top does not count, so that case pushes a fresh instance.
                while (!typeof(T).IsAssignableFrom(this.NavigationStack.Peek(1).GetType()))
                {
                    this.NavigationStack.Pop();
                }

                this.NavigateBack();
            }
            else
                this.SetActiveViewController<T>();
        }

        protected virtual void RemoveActiveViewController()
        {
            // Removes every child of the container, not only the active controller's View.
            this.ActiveViewContainer.RemoveAllViews();

            if (this.ActiveViewController != null)
            {
                this.ActiveViewController.OnViewRemoved();
                this.ActiveViewController = null;
            }
        }
    }
}
