(function ($) {
    // Shows defaultText in each box while it is empty: it goes on focus and returns on blur
    // when nothing was typed.
    $.fn.inedojq_defaulter = function (defaultText) {
        return this.each(function () {
            var $box = $(this);
            if (!$box.val())
                $box.val(defaultText);
            $box.on('focus', function () {
                if ($box.val() === defaultText)
                    $box.val('');
            }).on('blur', function () {
                if (!$box.val())
                    $box.val(defaultText);
            });
        });
    };
})(jQuery);
